/*
 * Tracks story-level progress on the client: the selected level and difficulty, the furthest
 * cleared level-difficulty id for each difficulty, and the stars earned per level-difficulty id.
 * The server seeds progress at login through OnResLevelInfos. PrepareLevel selects a level, and
 * CanStartLevel and StartLevel launch a Mission battle and remember it in _preLevel.
 * OnBattleFinished then uses _preLevel with the difficulty selected at that moment to update
 * records, stars and rewards, and reports the result to the server. Every lock and unlock check
 * comes down to IsLevelPassed, which counts any id at or below the stored furthest id as passed.
 * Sweeping checks VIP, tickets and soul locally, then totals the per-run rewards the server
 * returns.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 剧情关卡(实验室)：选中的关卡和难度(PrepareLevel)，开始关卡(StartLevel)，每种难度通关到的最后一关(关卡难度 id)，
/// 出战武将(FightingCharacter，登录时为默认出战武将 CharacterSetting.DefaultFightCharacter)。
/// 关卡作为剧情玩法(BattleSystemType.Mission)的战斗开始；剧情战斗结束时记下结果(胜负、通关记录、得到的星、通关奖励)，
/// 把结果发给服务器(ReqLevelFinishMessage，胜利时服务器发放奖励)并发出 OnLevelFinishedEvent。
/// 关卡的场景名字来自 LevelResourceConfig。
/// 登录时服务器发来各关卡难度的通关信息(ResLevelInfosMessage)。三星通关的关卡可以扫荡(ReqCleanLevel)：
/// 每次消耗一张扫荡券(LevelSetting.SweepNeedItem，不足时可用魂补足)和关卡的体力，服务器发来每次的奖励(ResCleanLevelMessage)。
/// </summary>
public class MissionMgr : GameSystem
{
    /// <summary>
    /// Compared with the number of star indices in GetFirstNotReachThreeStarLevel.
    /// </summary>
    private const int THREE_STAR = 3;
    /// <summary>
    /// Id of the selected level. It is reset to 0 on each fresh login until PrepareLevel picks one.
    /// </summary>
    private int _curLevel = 0;
    private int _preLevel = 0; // 最近一次开始的关卡
    private LevelDifficulty _difficulty = LevelDifficulty.Normal;
    private int _fightingCharacter = 0;
    /// <summary>
    /// Keyed by difficulty. A missing key reads as 0 through GetLastLevelDifficultId. Both writers
    /// only raise a value, and it is only lowered by the Clear on login.
    /// </summary>
    private Dictionary<LevelDifficulty, int> _lastLevelDifficultIds = new Dictionary<LevelDifficulty, int>();
    /// <summary>
    /// Filled from the server at login and extended locally by OnBattleFinished when a level is won
    /// for the first time.
    /// </summary>
    private Dictionary<int, ClearanceInfo> _clearInfos = new Dictionary<int, ClearanceInfo>(); // 关卡难度 id -> 通关信息
    /// <summary>
    /// Overwritten at the end of each Mission battle and read by result screens through
    /// IsLevelSuccess.
    /// </summary>
    private bool _isLevelSuccess;
    private bool _isLastLevelChanged;
    private List<int> _lastLevelStarList = new List<int>(); // 本次结束前该关已得的星
    private LevelRewardInfo _levelPassedReward = new LevelRewardInfo();
    private int _rewardMulitply = 1; // 关卡奖励倍数(活动)
    private List<LevelRewardInfo> _levelCleanedReward = new List<LevelRewardInfo>(); // 最近一次扫荡每次的奖励
    private List<ItemInfo> _hundredSweepRewardList = new List<ItemInfo>(); // 最近一次扫荡合起来的物品奖励
    /// <summary>
    /// Any sweep of at least this many runs needs the HundredSweep VIP privilege in ReqCleanLevel.
    /// </summary>
    public const int HundredSweepTimes = 100;

    public event Callback OnCurLevelChangedEvent;
    public event Callback OnDifficultyChangedEvent;
    public event Callback OnLevelRecordChangedEvent; // 通关记录变化
    public event Callback<int> OnFightingCharacterChangedEvent; // 新的出战武将 id
    public event Callback<bool> OnLevelFinishedEvent; // 剧情关卡结束，是否胜利
    public event Callback<int> OnLevelCleanedEvent; // 扫荡完成，扫荡次数
    public event Callback OnSweepOpenEvent; // 扫荡开启(玩家等级变化)
    public event Callback OnRewardMultiplyChangeEvent;

    public int CurLevel
    {
        get { return _curLevel; }
    }

    public int PreLevel
    {
        get { return _preLevel; }
    }

    public LevelDifficulty Difficulty
    {
        get { return _difficulty; }
        // Goes through PrepareLevel with the current level, so only the difficulty can change and
        // its event fires only on a real change.
        set { PrepareLevel(_curLevel, value); }
    }

    /// <summary>关卡奖励倍数</summary>
    public int RewardMulitply
    {
        get { return _rewardMulitply; }
    }

    /// <summary>扫荡是否开启：玩家等级达到 LevelSetting.UnlockSweepLevel</summary>
    public bool IsSweepOpen
    {
        // Recomputed on every read. OnSweepOpenEvent only signals a level change, so listeners
        // read this property again to see whether sweeping is open.
        get { return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel >= Singleton<ConfigManager>.Instance.LevelSetting.GetConfigById(1).UnlockSweepLevel; }
    }

    /// <summary>扫荡券的物品 id</summary>
    public static int SweepTicketId
    {
        get { return Singleton<ConfigManager>.Instance.LevelSetting.GetConfigById(1).SweepNeedItem; }
    }

    /// <summary>拥有的扫荡券数量</summary>
    public static int SweepTickeCount
    {
        get { return Singleton<GameManager>.Instance.ItemMgr.GetItemCount(SweepTicketId); }
    }

    /// <summary>最近一次扫荡每次的奖励</summary>
    public List<LevelRewardInfo> LevelCleanedReward
    {
        get { return _levelCleanedReward; }
    }

    /// <summary>最近一次扫荡得到的物品合计</summary>
    public List<ItemInfo> HundredSweepRewardList
    {
        get { return _hundredSweepRewardList; }
    }

    /// <summary>选中关卡当前难度的配置</summary>
    public LevelDifficultyConfig DifficultyConfig
    {
        // Looked up fresh from config for the current level and difficulty on every read.
        get { return Singleton<ConfigManager>.Instance.LevelDifficulty.GetLevelDifficutyConfig(_curLevel, (int)_difficulty); }
    }

    /// <summary>最近结束的关卡是否胜利</summary>
    public bool IsLevelSuccess
    {
        get { return _isLevelSuccess; }
    }

    /// <summary>最近结束的关卡是否推进了该难度通关到的最后一关</summary>
    public bool IsLastLevelChanged
    {
        get { return _isLastLevelChanged; }
    }

    public List<int> LastLevelStarList
    {
        get { return _lastLevelStarList; }
    }

    /// <summary>最近通关的奖励：固定奖励(经验、金钱)，随机奖励与首通奖励</summary>
    public LevelRewardInfo LevelPassedReward
    {
        get { return _levelPassedReward; }
    }

    /// <summary>主线出战的武将 id</summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            // Assigning the same id again returns early, so the change event fires only on a real
            // change.
            if (_fightingCharacter == value)
            {
                return;
            }
            _fightingCharacter = value;
            if (OnFightingCharacterChangedEvent != null)
            {
                OnFightingCharacterChangedEvent(_fightingCharacter);
            }
        }
    }

    public override void Init()
    {
        // Unit removes exactly these four handlers, so any handler added here also needs removing
        // there.
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResLevelInfosMessage += OnResLevelInfos;
        protocol.OnResCleanLevelMessage += OnResCleanLevel;
    }

    public override void Unit()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Each singleton is null-checked before unsubscribing, so Unit still completes when the
        // game manager or the network is already gone.
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResLevelInfosMessage -= OnResLevelInfos;
            net.Protocol.OnResCleanLevelMessage -= OnResCleanLevel;
        }
    }

    public override void OnLogin(bool isInit)
    {
        // Calls with isInit false leave all selection and progress untouched.
        if (!isInit)
        {
            return;
        }

        _curLevel = 0;
        _preLevel = 0;
        _difficulty = LevelDifficulty.Normal;
        // Records are cleared here and refilled when ResLevelInfosMessage arrives.
        _lastLevelDifficultIds.Clear();
        _clearInfos.Clear();
        // Each fresh login restores the default fighting character from CharacterSetting config 1,
        // dropping any earlier choice.
        _fightingCharacter = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1).DefaultFightCharacter;
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // 剧情关卡一直开启
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Levels, true);
        // 玩法菜单一直开启(菜单中显示各玩法的开放等级)
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Challenge, true);
    }

    // 登录时各关卡难度的通关信息：每种难度通关到的最后一关与各关得到的星
    private void OnResLevelInfos(Message message)
    {
        ResLevelInfosMessage res = (ResLevelInfosMessage)message;
        List<int> ids = res.GetLevelDifficultIds();
        List<ClearanceInfo> infos = res.GetClearanceInfos();
        LevelConfigs levels = Singleton<ConfigManager>.Instance.Level;
        // The ids and infos are parallel lists. The loop stops at the shorter one, so extra
        // entries in either list are ignored.
        for (int i = 0; i < ids.Count && i < infos.Count; i++)
        {
            int levelId = LevelConfigs.GetLevelIdByDifficultId(ids[i]);
            // Finds which difficulty the id belongs to by checking which difficulty maps its level
            // back to the same id. That difficulty's record is raised only if the id is higher.
            // For example, a stored 1003 followed by an incoming 1005 becomes 1005, and a later
            // 1002 leaves it at 1005.
            foreach (LevelDifficulty difficulty in System.Enum.GetValues(typeof(LevelDifficulty)))
            {
                if (levels.GetLevelDifficultId(levelId, difficulty) == ids[i] && ids[i] > GetLastLevelDifficultId(difficulty))
                {
                    _lastLevelDifficultIds[difficulty] = ids[i];
                }
            }
            // Stored whether or not the record moved. A repeated id keeps the last info sent.
            _clearInfos[ids[i]] = infos[i];
        }
        // Fires once per message after the whole batch, even when both lists are empty.
        if (OnLevelRecordChangedEvent != null)
        {
            OnLevelRecordChangedEvent();
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Fires on every player level change, not only when the unlock level is crossed.
        if (type == PlayerAttributeType.Level && OnSweepOpenEvent != null)
        {
            OnSweepOpenEvent();
        }
    }

    /// <summary>
    /// 扫荡选中的关卡 times 次：百次扫荡要 VIP 特权；扫荡券不足时 useSoul 为 true 才用魂补足(每张 LevelSetting.SweepNeedSoul)。
    /// 可以扫荡时请求服务器，结果由 OnLevelCleanedEvent 发出
    /// </summary>
    public SweepResult ReqCleanLevel(int times, bool useSoul = false)
    {
        GameManager gm = Singleton<GameManager>.Instance;
        // The VIP privilege is checked only when times reaches HundredSweepTimes.
        if (times >= HundredSweepTimes && !gm.VipMgr.GetVipInfo(PrivilegeID.HundredSweep).IsFunctionOpen())
        {
            return SweepResult.VipLvLess;
        }
        // lack is the number of tickets short. For example, with times 10 and 7 tickets, lack is
        // 3, so useSoul must be true and Soul must be at least 3 × SweepNeedSoul. When tickets
        // cover the run, soul is never checked.
        int lack = times - SweepTickeCount;
        if (lack > 0)
        {
            if (!useSoul)
            {
                return SweepResult.SweepTicketNotEnough;
            }
            if (gm.MainPlayer.PlayerInfo.Soul < lack * Singleton<ConfigManager>.Instance.LevelSetting.GetConfigById(1).SweepNeedSoul)
            {
                return SweepResult.SoulNotEnough;
            }
        }
        ReqCleanLevelMessage req = new ReqCleanLevelMessage();
        // The sweep targets the currently selected level and difficulty, so PrepareLevel must have
        // chosen them.
        req.LevelDifficultId = Singleton<ConfigManager>.Instance.Level.GetLevelDifficultId(_curLevel, _difficulty);
        req.Times = times;
        req.UseSoul = useSoul ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        // Success means only that the request was sent. The rewards arrive later in
        // OnResCleanLevel.
        return SweepResult.Success;
    }

    // 扫荡结果：每次的奖励，合计的物品
    private void OnResCleanLevel(Message message)
    {
        ResCleanLevelMessage res = (ResCleanLevelMessage)message;
        // A reply with no runs is dropped. The previous reward lists stay and no event fires.
        if (res.Times <= 0)
        {
            return;
        }
        _levelCleanedReward = res.GetRewards();
        _hundredSweepRewardList = new List<ItemInfo>() { new ItemInfo() { ItemId = 1 }, new ItemInfo() { ItemId = 2 } }; // 经验、金钱(物品 1、2，如 SingleCleanReward)
        foreach (LevelRewardInfo reward in _levelCleanedReward)
        {
            // Slots 0 and 1 are always the exp and money totals because the list was just rebuilt
            // with them first.
            _hundredSweepRewardList[0].ItemCount += reward.FixedRewardInfo.Exp;
            _hundredSweepRewardList[1].ItemCount += reward.FixedRewardInfo.Money;
            foreach (ItemInfo item in reward.GetRandomRewardInfo())
            {
                // Random items are merged by item id. For example, two runs each giving item 5 ×2
                // and one giving item 7 ×1 add 5:4 and 7:1 after the two fixed slots. A random
                // item with id 1 or 2 is added into those fixed slots.
                ItemInfo sum = _hundredSweepRewardList.Find(x => x.ItemId == item.ItemId);
                if (sum == null)
                {
                    _hundredSweepRewardList.Add(new ItemInfo() { ItemId = item.ItemId, ItemCount = item.ItemCount });
                }
                else
                {
                    sum.ItemCount += item.ItemCount;
                }
            }
        }
        if (OnLevelCleanedEvent != null)
        {
            // Reports the run count the server sent back, not the count that was requested.
            OnLevelCleanedEvent(res.Times);
        }
    }

    /// <summary>该难度通关到的最后一关的关卡难度 id，没有通关过返回 0</summary>
    public int GetLastLevelDifficultId(LevelDifficulty difficulty)
    {
        int levelDifficultId = 0;
        // TryGetValue leaves 0 when the difficulty has no record.
        _lastLevelDifficultIds.TryGetValue(difficulty, out levelDifficultId);
        return levelDifficultId;
    }

    /// <summary>该难度通关到的最后一关的关卡 id，没有通关过返回 0</summary>
    public int GetLastLevel(LevelDifficulty difficulty)
    {
        return LevelDifficultyConfigs.GetLevelId(GetLastLevelDifficultId(difficulty));
    }

    /// <summary>是否通关了第一个场景的第一关(普通难度)</summary>
    public bool IsCompleteFirstLevel()
    {
        LevelConfig firstLevel = Singleton<ConfigManager>.Instance.Scene.GetFirstScene().GetFirstLevel();
        // Only the Normal difficulty counts.
        return IsLevelPassed(firstLevel.Id, LevelDifficulty.Normal);
    }

    /// <summary>选中要开始的关卡和难度</summary>
    public void PrepareLevel(int level, LevelDifficulty difficulty)
    {
        // Level and difficulty are compared separately, so changing both fires both events, the
        // level event first.
        if (_curLevel != level)
        {
            _curLevel = level;
            if (OnCurLevelChangedEvent != null)
            {
                OnCurLevelChangedEvent();
            }
        }

        if (_difficulty != difficulty)
        {
            _difficulty = difficulty;
            if (OnDifficultyChangedEvent != null)
            {
                OnDifficultyChangedEvent();
            }
        }
    }

    /// <summary>选中的关卡能否开始：关卡无效、已在战斗中、未开启、体力不足时不能</summary>
    public StartLevelResult CanStartLevel()
    {
        // Checks run in order: config exists, not in a battle, level not locked, enough stamina.
        // The first failure is returned.
        LevelDifficultyConfig config = Singleton<ConfigManager>.Instance.LevelDifficulty.FindConfigById(Singleton<ConfigManager>.Instance.Level.GetLevelDifficultId(_curLevel, _difficulty));
        if (config == null)
        {
            return StartLevelResult.InvalidLevel;
        }
        if (Singleton<GameManager>.Instance.Battle.IsInBattle)
        {
            return StartLevelResult.InMissionIgnored;
        }
        if (GetLevelState(_curLevel, _difficulty) == LevelState.Locked)
        {
            return StartLevelResult.LevelLocked;
        }
        // Stamina is the player's Health compared with the level's Cost.
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Health < config.Cost)
        {
            return StartLevelResult.NoStamina;
        }
        return StartLevelResult.Success;
    }

    /// <summary>开始选中的关卡：作为剧情玩法的战斗加载关卡的场景，主线出战武将出战</summary>
    public StartLevelResult StartLevel()
    {
        // Only the config and the battle state are rechecked here. Callers that need the lock and
        // stamina rules call CanStartLevel first.
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        int levelDifficultId = configMgr.Level.GetLevelDifficultId(_curLevel, _difficulty);
        if (configMgr.LevelDifficulty.FindConfigById(levelDifficultId) == null)
        {
            return StartLevelResult.InvalidLevel;
        }

        BattleMgr battleMgr = Singleton<GameManager>.Instance.Battle;
        if (battleMgr.IsInBattle)
        {
            return StartLevelResult.InMissionIgnored;
        }
        // 己方为出战武将，对手为关卡的敌人(关卡配置的 EnemyId)
        Singleton<GameManager>.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Mission, _fightingCharacter, configMgr.Level.GetConfigById(_curLevel).EnemyId, null);
        // _preLevel is set only when StartBattle succeeds. A failed start keeps the earlier level
        // as the one OnBattleFinished will record.
        if (!battleMgr.StartBattle(BattleSystemType.Mission, _curLevel, _fightingCharacter, 0f, null, 1))
        {
            return StartLevelResult.InvalidLevel;
        }
        _preLevel = _curLevel;
        return StartLevelResult.Success;
    }

    /// <summary>关卡某难度的通关信息(得到的星)，没有通关过返回 null</summary>
    public ClearanceInfo GetLevelClearInfo(int level, LevelDifficulty difficulty)
    {
        ClearanceInfo info = null;
        // The key is derived from config for the level and difficulty. Any id without a stored
        // entry gives null.
        _clearInfos.TryGetValue(Singleton<ConfigManager>.Instance.Level.GetLevelDifficultId(level, difficulty), out info);
        return info;
    }

    /// <summary>按场景和关卡的顺序，第一个普通难度没有得到三星的关卡 id，全部三星时返回 0</summary>
    public int GetFirstNotReachThreeStarLevel()
    {
        List<SceneConfig> sceneList = Singleton<ConfigManager>.Instance.Scene.GetSceneList();
        for (int i = 0; i < sceneList.Count; i++)
        {
            List<int> levelList = sceneList[i].GetLevelList();
            for (int j = 0; j < levelList.Count; j++)
            {
                ClearanceInfo clearInfo = GetLevelClearInfo(levelList[j], LevelDifficulty.Normal);
                // A level with no clear info counts as under three stars. For example, stars {0,
                // 2} give a count of 2, so that level is returned.
                if (clearInfo == null || clearInfo.GetEvaluateStars().Count < THREE_STAR)
                {
                    return levelList[j];
                }
            }
        }
        return 0;
    }

    public ClearanceInfo GetCurLevelClearInfo()
    {
        return GetLevelClearInfo(_curLevel, _difficulty);
    }

    /// <summary>该难度是否通关了关卡</summary>
    private bool IsLevelPassed(int level, LevelDifficulty difficulty)
    {
        int levelDifficultId = Singleton<ConfigManager>.Instance.Level.GetLevelDifficultId(level, difficulty);
        int lastLevelDifficultId = GetLastLevelDifficultId(difficulty);
        // An id of 0 never counts as passed. For example, with a stored Normal id of 1005, the
        // level for 1003 is passed and the level for 1006 is not.
        return levelDifficultId != 0 && lastLevelDifficultId >= levelDifficultId;
    }

    /// <summary>关卡的状态：已通关；未通关但前置关卡已通关(新开启)；未开启</summary>
    public LevelState GetLevelState(int levelId, LevelDifficulty difficulty)
    {
        if (IsLevelPassed(levelId, difficulty))
        {
            return LevelState.Passed;
        }
        // A prerequisite of 0 means the level is open from the start. The prerequisite is checked
        // in the same difficulty.
        int preLevel = Singleton<ConfigManager>.Instance.Level.GetConfigById(levelId).PreCondition.preLevel;
        return preLevel == 0 || IsLevelPassed(preLevel, difficulty) ? LevelState.NewUnLocked : LevelState.Locked;
    }

    /// <summary>该难度是否通关了场景(场景的最后一关)</summary>
    public bool IsScenePassed(LevelDifficulty difficulty, int sceneId)
    {
        return IsLevelPassed(Singleton<ConfigManager>.Instance.Scene.GetConfigById(sceneId).GetLastLevel().Id, difficulty);
    }

    /// <summary>精英难度在普通难度通关第一个场景后开启</summary>
    public bool IsHardLevelOpen()
    {
        return IsScenePassed(LevelDifficulty.Normal, Singleton<ConfigManager>.Instance.Scene.GetFirstScene().SceneId);
    }

    /// <summary>该难度能进入的最后一个场景</summary>
    public int GetNewestUnlockedScene(LevelDifficulty difficulty)
    {
        SceneConfigs scenes = Singleton<ConfigManager>.Instance.Scene;
        int sceneId = scenes.GetFirstScene().SceneId;
        int next = scenes.GetNextScene(sceneId);
        // Walks forward from the first scene while the next scene is Unlocked. It stops when
        // GetNextScene returns the scene it was given, or at the first scene that is not unlocked,
        // even if later ones would be.
        while (next != sceneId && GetLevelSceneState(next, difficulty) == LevelSceneState.Unlocked)
        {
            sceneId = next;
            next = scenes.GetNextScene(sceneId);
        }
        return sceneId;
    }

    /// <summary>场景某难度能否进入：第一关的前置关卡已通关、玩家等级足够、低一级难度已通关该场景</summary>
    public LevelSceneState GetLevelSceneState(int sceneId, LevelDifficulty difficulty)
    {
        SceneConfig scene = Singleton<ConfigManager>.Instance.Scene.GetConfigById(sceneId);
        LevelPreCondition preCondition = scene.GetFirstLevel().PreCondition;
        // The reasons are checked in order and the first one that fails is returned.
        if (preCondition.preLevel != 0 && !IsLevelPassed(preCondition.preLevel, difficulty))
        {
            return LevelSceneState.NotMeetPrecondition;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel < preCondition.playerMinLevel)
        {
            return LevelSceneState.PlayerLevelNotMeet;
        }
        // Uses the enum value one below, so each non-Normal difficulty's lower neighbour must be
        // the difficulty cleared before it.
        if (difficulty != LevelDifficulty.Normal && !IsLevelPassed(scene.GetLastLevel().Id, difficulty - 1))
        {
            return LevelSceneState.LowerDifficultySceneNotPass;
        }
        return LevelSceneState.Unlocked;
    }

    /// <summary>进入场景要求的玩家等级</summary>
    public static int GetSceneRequiredLevel(int sceneId)
    {
        SceneConfig scene = Singleton<ConfigManager>.Instance.Scene.GetConfigById(sceneId);
        return scene.GetFirstLevel().PreCondition.playerMinLevel;
    }

    // 剧情战斗结束：记下胜负；胜利时推进通关记录，记下通关信息和奖励(关卡难度配置的经验、金钱)
    private void OnBattleFinished(bool isSuccess)
    {
        // Battles of other modes are ignored, just as the PvP handlers filter by their own battle
        // type.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.Mission)
        {
            return;
        }

        _isLevelSuccess = isSuccess;
        _isLastLevelChanged = false;
        // The clear info is read before it is updated, so _lastLevelStarList holds the stars from
        // before this result. It is copied into a new list so the merge below does not change it.
        ClearanceInfo clearInfo = GetLevelClearInfo(_preLevel, _difficulty);
        _lastLevelStarList = clearInfo != null ? new List<int>(clearInfo.GetEvaluateStars()) : new List<int>();
        // Stays empty on a loss, so the server receives no stars for a defeat.
        List<int> stars = new List<int>();
        if (isSuccess)
        {
            ConfigManager configMgr = Singleton<ConfigManager>.Instance;
            int levelDifficultId = configMgr.Level.GetLevelDifficultId(_preLevel, _difficulty);
            // The record moves only when this id is beyond the stored one. Replaying an earlier
            // level leaves it alone and keeps _isLastLevelChanged false.
            if (levelDifficultId > GetLastLevelDifficultId(_difficulty))
            {
                _lastLevelDifficultIds[_difficulty] = levelDifficultId;
                _isLastLevelChanged = true;
            }
            // A first clear creates and registers the info. An existing info is updated in place.
            if (clearInfo == null)
            {
                clearInfo = new ClearanceInfo();
                _clearInfos[levelDifficultId] = clearInfo;
            }

            LevelDifficultyConfig config = configMgr.LevelDifficulty.FindConfigById(levelDifficultId);
            stars = EvaluateStars(config);
            // Union of the old and new star indices, with no duplicates, then sorted. For example,
            // old {0, 2} and new {0, 1} become {0, 1, 2}.
            List<int> allStars = new List<int>(_lastLevelStarList);
            for (int i = 0; i < stars.Count; i++)
            {
                if (!allStars.Contains(stars[i]))
                {
                    allStars.Add(stars[i]);
                }
            }
            allStars.Sort();
            clearInfo.SetEvaluateStars(allStars);
            _levelPassedReward = new LevelRewardInfo();
            // Only the config's Exp and Money go in. On a loss, _levelPassedReward keeps whatever
            // the last win set.
            _levelPassedReward.FixedRewardInfo = new FixedRewardInfo() { Exp = config.Exp, Money = config.Money };
            if (OnLevelRecordChangedEvent != null)
            {
                OnLevelRecordChangedEvent();
            }
        }

        // 服务器记下关卡结果(胜利时发放通关奖励)
        ReqLevelFinishMessage req = new ReqLevelFinishMessage();
        // Recomputed from the same _preLevel and _difficulty, so it is sent even on a loss when no
        // local record changed.
        req.LevelDifficultId = Singleton<ConfigManager>.Instance.Level.GetLevelDifficultId(_preLevel, _difficulty);
        req.IsSuccess = isSuccess ? 1 : 0;
        req.SetEvaluateStars(stars);
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);

        if (OnLevelFinishedEvent != null)
        {
            // Raised last, after state is updated and the result is sent, so listeners read the
            // new values.
            OnLevelFinishedEvent(isSuccess);
        }
    }

    // 本次通关得到的星(星的下标)：条件 1 为通关，2 为 count 秒内通关，3 为出战角色剩余生命不低于 count%
    private List<int> EvaluateStars(LevelDifficultyConfig config)
    {
        List<int> stars = new List<int>();
        EvaluateCondition[] conditions = config.EvaluateStar;
        if (conditions == null)
        {
            // A level with no star conditions earns no stars.
            return stars;
        }
        float passTime = Singleton<GameManager>.Instance.Battle.FightPassTime;
        ActorBasicState player = Singleton<LevelManager>.Instance.MainPlayer;
        // The percentage is 0 when there is no player or MaxHealth is 0. For example, Health 450
        // of 600 gives 75, which meets a count of 70.
        float hpPct = player != null && player.MaxHealth > 0f ? player.Health * 100f / player.MaxHealth : 0f;
        for (int i = 0; i < conditions.Length; i++)
        {
            EvaluateCondition condition = conditions[i];
            bool isReached = condition.type == 1
                || (condition.type == 2 && passTime <= condition.count)
                || (condition.type == 3 && hpPct >= condition.count);
            if (isReached)
            {
                // The star recorded is the condition's index in the config array, not its type.
                stars.Add(i);
            }
        }
        return stars;
    }
}
