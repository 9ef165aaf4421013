/*
 * Owns every GameSystem in _systemList, whose order is the creation order in Awake. Init, OnLogin,
 * OnStart, OnLogout and Save walk that order forward; Unit and Destroy walk it in reverse, with
 * all Unit calls before any Destroy. Most systems are also reachable through typed properties.
 * SkillManger, SmallGameMgr and DiscoveryMgr live only in the list. Logout saves before clearing
 * state, so caches are written from the old login's data.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏系统的中心：创建各个 GameSystem(Awake 时先全部创建，再依次 Init)，按调用者用的名字提供出来；
/// 登录、开始游戏、登出时依次通知它们(OnLogin/OnStart/OnLogout)，登出、切到后台、退出时让它们保存本地缓存(Save)，
/// 销毁时 Unit 再 Destroy。
/// </summary>
public class GameManager : Singleton<GameManager>
{
    /// <summary>
    /// GameVersion returns this value; as a public field, the value set in the inspector replaces
    /// this default.
    /// </summary>
    public string gameVersion = "1.0.0";
    // 开始游戏前要预加载的 Prefab(预制体上填的：战斗和主场景用到的配置与管理器)
    public List<TagNamePair> gameStartPreloadList = new List<TagNamePair>() {
        new TagNamePair { tag = "Untagged", Name = "AntiCheatManager" },
        new TagNamePair { tag = "Untagged", Name = "ActorResourceManager" },
        new TagNamePair { tag = "Untagged", Name = "EffectManager" },
        new TagNamePair { tag = "Untagged", Name = "ColorConfig" },
        new TagNamePair { tag = "Untagged", Name = "PrefabConfig" },
        new TagNamePair { tag = "Untagged", Name = "SkillPrefabConfig" },
        new TagNamePair { tag = "Untagged", Name = "SkillAnimationConfig" },
        new TagNamePair { tag = "Untagged", Name = "ActorAttachEffectConfig" },
    };

    /// <summary>
    /// Raised after every system's OnLogin, with the same isInit flag.
    /// </summary>
    public event Callback<bool> GameLoginEvent;
    /// <summary>
    /// Raised after every system's OnStart, with the same isInit flag.
    /// </summary>
    public event Callback<bool> GameStartEvent;

    /// <summary>
    /// The order here drives init and notification order forward and teardown in reverse.
    /// </summary>
    private List<GameSystem> _systemList = new List<GameSystem>();
    /// <summary>
    /// Written by both OnGameLogin and OnGameLogout, so it reflects whichever of the two ran last.
    /// </summary>
    private bool _isReconnectLogin = false;

    /// <summary>
    /// Each field is set once in Awake and read through the matching property; on a duplicate
    /// instance all stay null.
    /// </summary>
    private ErrorMgr _errorMgr;
    private MainPlayer _mainPlayer;
    private MissionMgr _mission;
    private BattleMgr _battle;
    private GlobalBuffManager _buffMgr;
    private MainSceneMgr _mainSceneMgr;
    private SystemUnlockMgr _systemUnlockMgr;
    private RechargeMgr _rechargeMgr;
    private ExchangeMgr _exchange;
    private FriendMgr _friendMgr;
    private RechargeRankMgr _rechargeRankMgr;
    private AnswerMgr _answerMgr;
    private GangManager _gangMgr;
    private AppNoticHelpMgr _appNoticHelpMgr;
    private LimitTimeChallengeManager _limitTimeChallengeMgr;
    private VipMgr _vipMgr;
    private ItemMgr _itemMgr;
    private SoulPressMgr _soulPressMgr;
    private ShuluolingMgr _shuluolingMgr;
    private KnifeMgr _knifeMgr;
    private MonthCardMgr _monthCardMgr;
    private DailyMgr _dailyMgr;
    private GirlMgr _girlMgr;
    private AssistSkillMgr _assist;
    private ChatMgr _chatMgr;
    private MailMgr _mailMgr;
    private EscortMgr _escortMgr;
    private CampSpecialMgr _campSpecialMgr;
    private CampMgr _campMgr;
    private BaseCampMgr _baseCampMgr;
    private CrushMgr _crushMgr;
    private NewContinueChargeDayMgr _newContinueChargeDayMgr;
    private RechargeWelfareMgr _rechargeWelfareMgr;
    private CharacterRankMgr _characterRankMgr;
    private WorldBossMgr _worlBossMgr;
    private SignMgr _sign;
    private SoulAbilityMgr _soulAbilityMgr;
    private GangActivityMgr _gangActivityMgr;
    private GangBattleMgr _gangBattleMgr;
    private GangLevelMgr _gangLevelMgr;
    private GangWishMgr _gangWishMgr;
    private DestinyMgr _destinyMgr;
    private MemoryRoadMgr _memoryRoadMgr;
    private UnlimitMgr _unlimitMgr;
    private AdvanceTrialMgr _advanceTrialMgr;
    private SoulTrialMgr _soulTrialMgr;
    private TrialMgr _trialMgr;
    private AssistCharacterMgr _assistCharacterMgr;
    private BattlePrepareMgr _battlePrepareMgr;
    private ArenaMgr _arenaMgr;
    private TopArenaMgr _topArenaMgr;
    private LimitArenaMgr _limitArenaMgr;
    private WarriorsMgr _warriorsMgr;
    private ButterflyMgr _butterflyMgr;
    private LotteryMgr _lottery;
    private ReactorMgr _reactorMgr;
    private EquipMgr _equipment;
    private SelectCharacterMgr _selectCharacterMgr;
    private DeathPowerMgr _deathPowerMgr;
    private AchievementMgr _achievementMgr;
    private LoginRewardMgr _loginRewardMgr;
    private RetrieveMgr _retrieveMgr;
    private ShopMgr _shop;
    private VipWelfareMgr _vipWelfareMgr;
    private SpecialShopMgr _specialShopMgr;
    private MillionLuckMgr _millionLuckMgr;
    private AllResourceUpdateManager _allResourceUpdateMgr;
    private HotSpringMgr _hotSpringMgr;
    private SoulResonanceMgr _soulResonanceMgr;
    private SelectSoulResonanceMgr _selectSoulResonanceMgr;
    private GameSettingMgr _gameSettingMgr;

    public string GameVersion {
        get { return gameVersion; }
    }

    public List<TagNamePair> GameStartPreloadList {
        get { return gameStartPreloadList; }
    }

    /// <summary>当前(或刚结束)的这次登录是否是断线重连</summary>
    public bool IsReconnectLogin {
        get { return _isReconnectLogin; }
    }

    /// <summary>
    /// These properties return the fields set in Awake; none creates a system on demand.
    /// </summary>
    public ErrorMgr ErrorMgr { get { return _errorMgr; } }
    public MainPlayer MainPlayer { get { return _mainPlayer; } }
    public MissionMgr Mission { get { return _mission; } }
    public SoulTrialMgr SoulTrialMgr { get { return _soulTrialMgr; } }
    public TrialMgr TrialMgr { get { return _trialMgr; } }
    public BattleMgr Battle { get { return _battle; } }
    public GlobalBuffManager BuffMgr { get { return _buffMgr; } }
    public MainSceneMgr MainSceneMgr { get { return _mainSceneMgr; } }
    public SystemUnlockMgr SystemUnLockMgr { get { return _systemUnlockMgr; } }
    public RechargeMgr RechargeMgr { get { return _rechargeMgr; } }
    public ExchangeMgr Exchange { get { return _exchange; } }
    public FriendMgr FriendMgr { get { return _friendMgr; } }
    public RechargeRankMgr RechargeRankMgr { get { return _rechargeRankMgr; } }
    public AnswerMgr AnswerMgr { get { return _answerMgr; } }
    public GangManager GangMgr { get { return _gangMgr; } }
    public AppNoticHelpMgr AppNoticHelpMgr { get { return _appNoticHelpMgr; } }
    public LimitTimeChallengeManager LimitTimeChallengeMgr { get { return _limitTimeChallengeMgr; } }
    public VipMgr VipMgr { get { return _vipMgr; } }
    public ItemMgr ItemMgr { get { return _itemMgr; } }
    public SoulPressMgr SoulPressMgr { get { return _soulPressMgr; } }
    public ShuluolingMgr ShuluolingMgr { get { return _shuluolingMgr; } }
    public KnifeMgr KnifeMgr { get { return _knifeMgr; } }
    public MonthCardMgr MonthCardMgr { get { return _monthCardMgr; } }
    public DailyMgr DailyMgr { get { return _dailyMgr; } }
    public GirlMgr GirlMgr { get { return _girlMgr; } }
    public AssistSkillMgr Assist { get { return _assist; } }
    public ChatMgr ChatMgr { get { return _chatMgr; } }
    public MailMgr MailMgr { get { return _mailMgr; } }
    public EscortMgr EscortMgr { get { return _escortMgr; } }
    public CampSpecialMgr CampSpecialMgr { get { return _campSpecialMgr; } }
    public CampMgr CampMgr { get { return _campMgr; } }
    public BaseCampMgr BaseCampMgr { get { return _baseCampMgr; } }
    public CrushMgr CrushMgr { get { return _crushMgr; } }
    public NewContinueChargeDayMgr NewContinueChargeDayMgr { get { return _newContinueChargeDayMgr; } }
    public RechargeWelfareMgr RechargeWelfareMgr { get { return _rechargeWelfareMgr; } }
    public CharacterRankMgr CharacterRankMgr { get { return _characterRankMgr; } }
    public WorldBossMgr WorlBossMgr { get { return _worlBossMgr; } }
    public SignMgr Sign { get { return _sign; } }
    public SoulAbilityMgr SoulAbilityMgr { get { return _soulAbilityMgr; } }
    public GangActivityMgr GangActivityMgr { get { return _gangActivityMgr; } }
    public GangBattleMgr GangBattleMgr { get { return _gangBattleMgr; } }
    public GangLevelMgr GangLevelMgr { get { return _gangLevelMgr; } }
    public GangWishMgr GangWishMgr { get { return _gangWishMgr; } }
    public DestinyMgr DestinyMgr { get { return _destinyMgr; } }
    public MemoryRoadMgr MemoryRoadMgr { get { return _memoryRoadMgr; } }
    public UnlimitMgr UnlimitMgr { get { return _unlimitMgr; } }
    public AdvanceTrialMgr AdvanceTrialMgr { get { return _advanceTrialMgr; } }
    public AssistCharacterMgr AssistCharacterMgr { get { return _assistCharacterMgr; } }
    public BattlePrepareMgr BattlePrepareMgr { get { return _battlePrepareMgr; } }
    public ArenaMgr ArenaMgr { get { return _arenaMgr; } }
    public TopArenaMgr TopArenaMgr { get { return _topArenaMgr; } }
    public LimitArenaMgr LimitArenaMgr { get { return _limitArenaMgr; } }
    public WarriorsMgr WarriorsMgr { get { return _warriorsMgr; } }
    public ButterflyMgr ButterflyMgr { get { return _butterflyMgr; } }
    public LotteryMgr Lottery { get { return _lottery; } }
    public ReactorMgr ReactorMgr { get { return _reactorMgr; } }
    public EquipMgr Equipment { get { return _equipment; } }
    public SelectCharacterMgr SelectCharacterMgr { get { return _selectCharacterMgr; } }
    public DeathPowerMgr DeathPowerMgr { get { return _deathPowerMgr; } }
    public AchievementMgr AchievementMgr { get { return _achievementMgr; } }
    public LoginRewardMgr LoginRewardMgr { get { return _loginRewardMgr; } }
    public RetrieveMgr RetrieveMgr { get { return _retrieveMgr; } }
    public ShopMgr Shop { get { return _shop; } }
    public VipWelfareMgr VipWelfareMgr { get { return _vipWelfareMgr; } }
    public SpecialShopMgr SpecialShopMgr { get { return _specialShopMgr; } }
    public MillionLuckMgr MillionLuckMgr { get { return _millionLuckMgr; } }
    public AllResourceUpdateManager AllResourceUpdateMgr { get { return _allResourceUpdateMgr; } }
    public HotSpringMgr HotSpringMgr { get { return _hotSpringMgr; } }
    public SoulResonanceMgr SoulResonanceMgr { get { return _soulResonanceMgr; } }
    public SelectSoulResonanceMgr SelectSoulResonanceMgr { get { return _selectSoulResonanceMgr; } }
    public GameSettingMgr GameSettingMgr { get { return _gameSettingMgr; } }

    protected override void Awake()
    {
        // Runs the Singleton setup first; the check below relies on Instance already being
        // settled.
        base.Awake();
        // Only the registered instance goes on to load config and create systems.
        if (!ReferenceEquals(Singleton<GameManager>.Instance, this)) {
            return; // 重复的实例，已被销毁
        }
        // 各系统的 Init 读配置：第一次用到 GameManager 的可能是异步加载配置之前到达的服务器列表(LoginManager.GameVersion)
        Singleton<ConfigManager>.Instance.Load();

        // 先全部创建，各系统的 Init 会用到别的系统。
        // 树中其它的 GameSystem(ShopMgr……)还用到缺少的系统，能编译时再在这里创建并提供出来
        _errorMgr = AddSystem(new ErrorMgr());
        // 系统解锁在最前：登录时它先清空，别的系统再报告各自的解锁状态
        _systemUnlockMgr = AddSystem(new SystemUnlockMgr());
        // Every AddSystem call appends, so this sequence is also the order of OnLogin, OnStart,
        // OnLogout and Save.
        _mainPlayer = AddSystem(new MainPlayer());
        _mission = AddSystem(new MissionMgr());
        _battle = AddSystem(new BattleMgr());
        _buffMgr = AddSystem(new GlobalBuffManager());
        _mainSceneMgr = AddSystem(new MainSceneMgr());
        // Kept only in the list; no field or property returns this system.
        AddSystem(new SkillManger());
        AddSystem(new SmallGameMgr());
        _rechargeMgr = AddSystem(new RechargeMgr());
        _exchange = AddSystem(new ExchangeMgr());
        _friendMgr = AddSystem(new FriendMgr());
        _rechargeRankMgr = AddSystem(new RechargeRankMgr());
        _gameSettingMgr = AddSystem(new GameSettingMgr());
        _answerMgr = AddSystem(new AnswerMgr());
        _gangMgr = AddSystem(new GangManager());
        _appNoticHelpMgr = AddSystem(new AppNoticHelpMgr());
        _limitTimeChallengeMgr = AddSystem(new LimitTimeChallengeManager());
        // Created before SignMgr, whose constructor subscribes to VipMgr events.
        _vipMgr = AddSystem(new VipMgr());
        _sign = AddSystem(new SignMgr()); // 构造时订阅 VipMgr 的事件
        _itemMgr = AddSystem(new ItemMgr());
        _soulPressMgr = AddSystem(new SoulPressMgr());
        _shuluolingMgr = AddSystem(new ShuluolingMgr());
        _knifeMgr = AddSystem(new KnifeMgr());
        _monthCardMgr = AddSystem(new MonthCardMgr());
        _dailyMgr = AddSystem(new DailyMgr());
        _girlMgr = AddSystem(new GirlMgr());
        _assist = AddSystem(new AssistSkillMgr());
        _chatMgr = AddSystem(new ChatMgr());
        _mailMgr = AddSystem(new MailMgr());
        _escortMgr = AddSystem(new EscortMgr());
        _campSpecialMgr = AddSystem(new CampSpecialMgr());
        // Created before CrushMgr, whose constructor subscribes to CampMgr events.
        _campMgr = AddSystem(new CampMgr());
        _baseCampMgr = AddSystem(new BaseCampMgr());
        _crushMgr = AddSystem(new CrushMgr()); // 构造时订阅 CampMgr 的事件
        _newContinueChargeDayMgr = AddSystem(new NewContinueChargeDayMgr());
        // 充值福利在构造时订阅 CampSpecialMgr 的事件，要在它之后创建
        _rechargeWelfareMgr = AddSystem(new RechargeWelfareMgr());
        _characterRankMgr = AddSystem(new CharacterRankMgr());
        // Its Init subscribes to BattleMgr and LevelManager events; BattleMgr is already created
        // above, and Init runs only after this whole list exists.
        _worlBossMgr = AddSystem(new WorldBossMgr());
        _soulAbilityMgr = AddSystem(new SoulAbilityMgr());
        _gangActivityMgr = AddSystem(new GangActivityMgr());
        _gangBattleMgr = AddSystem(new GangBattleMgr());
        _gangLevelMgr = AddSystem(new GangLevelMgr());
        _gangWishMgr = AddSystem(new GangWishMgr());
        _destinyMgr = AddSystem(new DestinyMgr());
        _memoryRoadMgr = AddSystem(new MemoryRoadMgr());
        _unlimitMgr = AddSystem(new UnlimitMgr());
        _advanceTrialMgr = AddSystem(new AdvanceTrialMgr());
        _soulTrialMgr = AddSystem(new SoulTrialMgr()); // 构造时订阅主角、战斗、VIP、活动的事件
        // 辅助角色在构造时订阅魂能、主角、帮派、各战斗玩法(剧情、公会活动、宿命、记忆之路、无限、进阶试炼)和战斗的事件，要在它们之后创建
        _assistCharacterMgr = AddSystem(new AssistCharacterMgr());
        _battlePrepareMgr = AddSystem(new BattlePrepareMgr());
        _lottery = AddSystem(new LotteryMgr());
        _reactorMgr = AddSystem(new ReactorMgr());
        _equipment = AddSystem(new EquipMgr());
        _selectCharacterMgr = AddSystem(new SelectCharacterMgr());
        _deathPowerMgr = AddSystem(new DeathPowerMgr());
        _achievementMgr = AddSystem(new AchievementMgr());
        _loginRewardMgr = AddSystem(new LoginRewardMgr());
        _retrieveMgr = AddSystem(new RetrieveMgr());
        _shop = AddSystem(new ShopMgr());
        _vipWelfareMgr = AddSystem(new VipWelfareMgr());
        _specialShopMgr = AddSystem(new SpecialShopMgr());
        _millionLuckMgr = AddSystem(new MillionLuckMgr());
        _arenaMgr = AddSystem(new ArenaMgr());
        _topArenaMgr = AddSystem(new TopArenaMgr());
        _limitArenaMgr = AddSystem(new LimitArenaMgr());
        _warriorsMgr = AddSystem(new WarriorsMgr());
        _butterflyMgr = AddSystem(new ButterflyMgr());
        // DiscoveryMgr likewise lives only in the list.
        AddSystem(new DiscoveryMgr());
        _trialMgr = AddSystem(new TrialMgr());
        _allResourceUpdateMgr = AddSystem(new AllResourceUpdateManager());
        _hotSpringMgr = AddSystem(new HotSpringMgr());
        _soulResonanceMgr = AddSystem(new SoulResonanceMgr());
        _selectSoulResonanceMgr = AddSystem(new SelectSoulResonanceMgr());

        // Init runs only after every system exists, so one system's Init can reach any other
        // through the properties; the calls still follow list order.
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].Init();
        }
    }

    protected override void OnDestroy()
    {
        // 重复的实例没有创建系统，列表为空
        for (int i = _systemList.Count - 1; i >= 0; i--) {
            // Reverse of creation order, and every Unit completes before any Destroy, so each
            // system still exists while the others unsubscribe.
            _systemList[i].Unit();
        }
        for (int i = _systemList.Count - 1; i >= 0; i--) {
            _systemList[i].Destroy();
        }
        // Cleared before base.OnDestroy so the list holds no torn-down systems.
        _systemList.Clear();
        base.OnDestroy();
    }

    /// <summary>
    /// Appends the system and returns the same object, so Awake can register and store a system in
    /// one expression.
    /// </summary>
    private T AddSystem<T>(T system) where T : GameSystem
    {
        _systemList.Add(system);
        return system;
    }

    /// <summary>登录成功。isInit：不是快速重连，各系统要重新初始化数据</summary>
    public void OnGameLogin(bool isInit, bool isReconnectLogin)
    {
        // Stored before notifying systems so their OnLogin can read IsReconnectLogin.
        _isReconnectLogin = isReconnectLogin;
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].OnLogin(isInit);
        }

        // Listeners hear about the login only after every system has handled it.
        if (GameLoginEvent != null) {
            GameLoginEvent(isInit);
        }
    }

    /// <summary>开始游戏(服务器的数据已同步完，开始前的预加载已完成)</summary>
    public void OnGameStart(bool isInit)
    {
        // Systems start in creation order, then GameStartEvent fires with the same flag.
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].OnStart(isInit);
        }

        if (GameStartEvent != null) {
            GameStartEvent(isInit);
        }
    }

    /// <summary>登出(或重新登录前清掉上一次登录的数据)。isReconnectLogin：接下来是断线重连</summary>
    public void OnGameLogout(bool isReconnectLogin)
    {
        // Stored first so Save and each OnLogout see the upcoming reconnect state.
        _isReconnectLogin = isReconnectLogin;
        // Save runs before OnLogout, so each system writes its cache while its login data is still
        // present.
        Save();
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].OnLogout();
        }
    }

    /// <summary>退出游戏：交给 SDK 确认，确认后回调 OnQuitGame</summary>
    public void QuitGame()
    {
        PlatformUtil.QuitGame();
    }

    /// <summary>确认退出游戏</summary>
    public void OnQuitGame()
    {
        // Application.Quit has no effect when running in the Unity editor.
        Application.Quit();
    }

    void OnApplicationPause(bool isPause)
    {
        // Saves only when pausing, not when resuming.
        if (isPause) {
            Save();
        }
    }

    void OnApplicationQuit()
    {
        // Quitting also saves, whether or not a logout happened first.
        Save();
    }

    private void Save()
    {
        // Every system saves in creation order.
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].Save();
        }
    }
}
