using System.Collections.Generic;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine;

/// <summary>
/// 当前战斗：所属玩法、出战角色、是否在战斗中与战斗结果，以及服务器给出的双方战斗属性
/// (角色属性、全局属性、魂契与蜀罗技能)和敌人强化系数。EndBattle 离开战斗，需要时回到主场景。
/// StartBattle 向服务器要双方角色的战斗属性(ReqBattleAttributeMessage)，收到后加载玩法的战斗关卡，关卡开始时战斗开始(OnBattleStartEvent)；玩家角色出生时它成为出战角色(OnPlayerSpawnEvent)；
/// 玩家的实体角色都倒下、可出战的武将也已用完(或已达出战数上限)时战斗失败(OnBattleFinishedEvent)，关卡结束。
/// </summary>
public class BattleMgr : GameSystem
{
    /// <summary>灵骸继承死亡角色属性的比例(万分比)</summary>
    public struct SkeletonInheritRatio
    {
        public int hp;
        public int mp;
        public int sta;
        public int atk;
        public int def;
        public int crit;
    }

    /// <summary>
    /// The denominator for SkeletonInheritRatio fields: 10000 means 100%, so 5000 would mean half.
    /// </summary>
    private const int FULL_RATIO = 10000;

    /// <summary>
    /// Raised with true from OnLevelStart, at most once per battle because of _isBattleStarted.
    /// </summary>
    public event Callback<bool> OnBattleStartEvent;
    public event Callback OnBattleEndEvent;
    /// <summary>
    /// Raised by FinishBattle before LevelManager.FinishLevel, so listeners see the result before
    /// the level is torn down.
    /// </summary>
    public event Callback<bool> OnBattleFinishedEvent;
    public event Callback OnPlayerSpawnEvent;

    private BattleSystemType _curBattleSystemType = BattleSystemType.Invalid;
    private int _curFightCharacter;
    private bool _isInBattle;
    private bool _isBattleLocked;
    private bool _isBattleSuccess;
    /// <summary>
    /// First set by StartBattle, then overwritten when the level actually starts, so FightPassTime
    /// leaves out the wait for attributes and loading.
    /// </summary>
    private float _battleStartTime;
    private float _enemyEnhanceFactor = 1.0f;
    /// <summary>
    /// These two flags make the start signal and the finish path each run at most once per battle.
    /// </summary>
    private bool _isBattleStarted;
    private bool _isBattleFinished;
    private List<CharacterExtra> _fightCharacterList = new List<CharacterExtra>(); // 本次战斗可出战的武将
    private int _maxFightCharacterCount;
    private int _fightCharacterCount; // 已出战的武将数
    private string _levelName;

    /// <summary>
    /// Keyed by character id; SetAttributes clears and refills them on each attribute response.
    /// </summary>
    private Dictionary<int, CharacterAttributeInfo> _playerAttributeDict = new Dictionary<int, CharacterAttributeInfo>();
    private Dictionary<int, CharacterAttributeInfo> _enemyAttributeDict = new Dictionary<int, CharacterAttributeInfo>();
    private GlobalBattleAttributeInfo _playerGlobalAttribute = new GlobalBattleAttributeInfo();
    private GlobalBattleAttributeInfo _enemyGlobalAttribute = new GlobalBattleAttributeInfo();
    private List<FightSkillInfo> _selfSoulPressSkill = new List<FightSkillInfo>();
    private List<FightSkillInfo> _enemySoulPressSkill = new List<FightSkillInfo>();
    private List<FightSkillInfo> _playerShuLuoSkillList = new List<FightSkillInfo>();
    private List<FightSkillInfo> _enemyShuLuoSkillList = new List<FightSkillInfo>();

    #region Battle 战斗状态
    public BattleSystemType CurBattleSystemType
    {
        get { return _curBattleSystemType; }
    }

    public int CurFightCharacter
    {
        get { return _curFightCharacter; }
    }

    public bool IsInBattle
    {
        get { return _isInBattle; }
    }

    /// <summary>锁定后不能开始新的战斗</summary>
    public bool IsBattleLocked
    {
        get { return _isBattleLocked; }
        set { _isBattleLocked = value; }
    }

    public bool IsBattleSuccess
    {
        get { return _isBattleSuccess; }
    }

    /// <summary>战斗开始后经过的时间</summary>
    public float FightPassTime
    {
        // Counted in TimeManager fixed time; it reads 0 while not in battle.
        get { return _isInBattle ? Singleton<TimeManager>.Instance.FixedTime - _battleStartTime : 0.0f; }
    }

    public override void Init()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
        levelMgr.PlayerSpawnEvent += OnPlayerSpawn;
        levelMgr.PlayerDyingEvent += OnPlayerDying;
        Singleton<UnityNetWork>.Instance.Protocol.OnResBattleAttributeMessage += OnResBattleAttribute;
    }

    public override void Unit()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
            levelMgr.PlayerSpawnEvent -= OnPlayerSpawn;
            levelMgr.PlayerDyingEvent -= OnPlayerDying;
        }
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResBattleAttributeMessage -= OnResBattleAttribute;
        }
    }

    public override void OnLogin(bool isInit)
    {
        // Only an initial login resets the flags; with isInit false the current battle state is
        // left as it was.
        if (!isInit)
        {
            return;
        }
        // 新登录(包括中途登出)不在上次的战斗中
        _isInBattle = false;
        _isBattleLocked = false;
    }

    /// <summary>
    /// 开始玩法 systemType 的战斗：加载关卡 levelId(LevelResourceConfig)的场景，characterId 先出战；
    /// enemyEnhance 为敌人强化的比例(0 为不强化)，fightCharacters 为可以依次出战的武将(已用过的不再出战，可为 null)，
    /// maxFightCharacterCount 为最多出战的武将数。已在战斗中时不能开始，返回 false(锁定由锁定的玩法自己查看)。
    /// </summary>
    public bool StartBattle(BattleSystemType systemType, int levelId, int characterId, float enemyEnhance, List<CharacterExtra> fightCharacters, int maxFightCharacterCount)
    {
        // Only _isInBattle blocks here; IsBattleLocked is not read.
        if (_isInBattle)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Can't start battle {0}, already in battle.", systemType));
            }
            return false;
        }

        LevelResourceConfig levelResourceConfig = Singleton<ResourceManager>.Instance.LoadPrefab<LevelResourceConfig>("LevelResourceConfig");
        if (levelResourceConfig == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("No LevelResourceConfig loaded, can't find the scene of level " + levelId);
            }
            return false;
        }
        string levelName = levelResourceConfig.GetLevelResource(levelId).levelName;
        // An empty level name aborts before any field changes, so a failed call leaves the
        // previous battle's data untouched.
        if (string.IsNullOrEmpty(levelName))
        {
            return false;
        }

        _curBattleSystemType = systemType;
        _curFightCharacter = characterId;
        // enemyEnhance is an added fraction: 0.2 gives a factor of 1.2, and 0 gives 1.0.
        _enemyEnhanceFactor = 1.0f + enemyEnhance;
        // Fighters already used are filtered out here, so only the remaining ones can make
        // hasNextCharacter true in OnPlayerDying.
        _fightCharacterList.Clear();
        if (fightCharacters != null)
        {
            for (int i = 0; i < fightCharacters.Count; i++)
            {
                if (!fightCharacters[i].isUsed)
                {
                    _fightCharacterList.Add(fightCharacters[i]);
                }
            }
        }
        _maxFightCharacterCount = maxFightCharacterCount;
        // Reset to 0 here; each entity player spawn then adds one.
        _fightCharacterCount = 0;
        _isInBattle = true;
        _isBattleStarted = false;
        _isBattleFinished = false;
        _isBattleSuccess = false;
        // A provisional value; OnLevelStart replaces it once the level is running.
        _battleStartTime = Singleton<TimeManager>.Instance.FixedTime;
        // Kept until the attribute response arrives; that handler nulls it, so a second response
        // does not load the level again.
        _levelName = levelName;

        ReqBattleAttributeMessage req = new ReqBattleAttributeMessage();
        req.SystemType = (int)systemType;
        req.LevelId = levelId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return true;
    }

    // 服务器给出的属性是明文：生命、法力、攻击、防御、暴击按本地的密钥加密后交给 ActorInitializer(它读的是加密的值)；然后加载关卡
    private void OnResBattleAttribute(Message msg)
    {
        ResBattleAttributeMessage message = (ResBattleAttributeMessage)msg;
        // Attributes are stored even when no battle is waiting; the level loads only while in
        // battle with a pending level name.
        SetAttributes(_playerAttributeDict, message.GetPlayerAttributes());
        SetAttributes(_enemyAttributeDict, message.GetEnemyAttributes());
        if (_isInBattle && _levelName != null)
        {
            Singleton<LevelManager>.Instance.StartLevel(_levelName);
            _levelName = null;
        }
    }

    private static void SetAttributes(Dictionary<int, CharacterAttributeInfo> attributeDict, List<CharacterAttributeInfo> attributes)
    {
        attributeDict.Clear();
        // Encrypts the message's objects in place, so each info object must pass through here only
        // once or its values would be encrypted twice.
        foreach (CharacterAttributeInfo info in attributes)
        {
            info.Hp = ObscuredInt.Encrypt(info.Hp);
            info.MaxHp = ObscuredInt.Encrypt(info.MaxHp);
            info.Mp = ObscuredInt.Encrypt(info.Mp);
            info.Atk = ObscuredInt.Encrypt(info.Atk);
            info.Def = ObscuredInt.Encrypt(info.Def);
            info.Crit = ObscuredInt.Encrypt(info.Crit);
            // A later entry with the same CharacterId overwrites an earlier one.
            attributeDict[info.CharacterId] = info;
        }
    }

    private void OnLevelStart()
    {
        if (!_isInBattle || _isBattleStarted)
        {
            return;
        }
        _isBattleStarted = true;
        _battleStartTime = Singleton<TimeManager>.Instance.FixedTime;
        if (OnBattleStartEvent != null)
        {
            OnBattleStartEvent(true);
        }
    }

    private void OnPlayerSpawn(ActorBasicState actor)
    {
        // Only entity-form actors count as fighters; other forms change neither the current
        // fighter nor the spawn count.
        if (!_isInBattle || actor.FormType != FormType.Entity)
        {
            return;
        }
        _curFightCharacter = actor.Id;
        // The spawn count is later compared with _maxFightCharacterCount when a player actor dies.
        _fightCharacterCount++;
        if (OnPlayerSpawnEvent != null)
        {
            OnPlayerSpawnEvent();
        }
    }

    private void OnPlayerDying(ActorBasicState actor)
    {
        if (!_isInBattle || _isBattleFinished || actor.FormType != FormType.Entity)
        {
            return;
        }

        // The loop marks the dying fighter used with 0 hp and writes the entry back. Any other
        // unused fighter means a replacement is still available.
        bool hasNextCharacter = false;
        for (int i = 0; i < _fightCharacterList.Count; i++)
        {
            CharacterExtra character = _fightCharacterList[i];
            if (character.charId == actor.Id)
            {
                character.isUsed = true;
                character.hp = 0f;
                _fightCharacterList[i] = character;
            }
            else if (!character.isUsed)
            {
                hasNextCharacter = true;
            }
        }

        // As long as another player actor is alive, the battle goes on.
        if (Singleton<LevelManager>.Instance.GetLiveActorCount(Camp.Player) > 0)
        {
            return;
        }
        // Example: with a maximum of 3 and two spawned, one unused fighter left means waiting for
        // the next spawn; once three have spawned, the battle is lost even if fighters remain.
        if (hasNextCharacter && _fightCharacterCount < _maxFightCharacterCount)
        {
            return;
        }
        FinishBattle(false);
    }

    /// <summary>战斗分出胜负(关卡的胜负条件达成或中途退出)，关卡结束；不在战斗中或已结束时忽略</summary>
    public void FinishBattle(bool isSuccess)
    {
        if (!_isInBattle || _isBattleFinished)
        {
            return;
        }
        // Set before the event so that a handler calling FinishBattle again returns at once.
        _isBattleFinished = true;
        _isBattleSuccess = isSuccess;
        if (OnBattleFinishedEvent != null)
        {
            OnBattleFinishedEvent(isSuccess);
        }
        Singleton<LevelManager>.Instance.FinishLevel(isSuccess);
    }

    /// <summary>离开战斗；isBackToMain 时回到主场景(重新开始关卡时不回)</summary>
    public void EndBattle(bool isBackToMain)
    {
        if (!_isInBattle)
        {
            return;
        }
        // Cleared before OnBattleEndEvent, so listeners already see IsInBattle as false.
        _isInBattle = false;
        if (OnBattleEndEvent != null)
        {
            OnBattleEndEvent();
        }
        if (isBackToMain)
        {
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            levelMgr.StartLevel(levelMgr.MainLevel);
        }
    }

    /// <summary>某玩法当前出战的角色：正在该玩法的战斗中时为战斗中的角色，在该玩法的战前准备中时为选好的角色，否则为主线出战角色</summary>
    public static int GetCurFightCharacterId(BattleSystemType systemType)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        BattleMgr battleMgr = gameMgr.Battle;
        // A running battle of this system wins over preparation; a prepared fighter counts only
        // when its id is positive.
        if (battleMgr.IsInBattle && battleMgr.CurBattleSystemType == systemType)
        {
            return battleMgr.CurFightCharacter;
        }
        BattlePrepareMgr prepareMgr = gameMgr.BattlePrepareMgr;
        if (prepareMgr.SystemType == systemType && prepareMgr.SelfFighterId > 0)
        {
            return prepareMgr.SelfFighterId;
        }
        return gameMgr.Mission.FightingCharacter;
    }
    #endregion

    #region Attributes 战斗属性
    public float EnemyEnhanceFactor
    {
        get { return _enemyEnhanceFactor; }
    }

    public GlobalBattleAttributeInfo PlayerGlobalAttribute
    {
        get { return _playerGlobalAttribute; }
    }

    public GlobalBattleAttributeInfo EnemyGlobalAttribute
    {
        get { return _enemyGlobalAttribute; }
    }

    public List<FightSkillInfo> SelfSoulPressSkill
    {
        get { return _selfSoulPressSkill; }
    }

    public List<FightSkillInfo> EnemySoulPressSkill
    {
        get { return _enemySoulPressSkill; }
    }

    public List<FightSkillInfo> PlayerShuLuoSkillList
    {
        get { return _playerShuLuoSkillList; }
    }

    public List<FightSkillInfo> EnemyShuLuoSkillList
    {
        get { return _enemyShuLuoSkillList; }
    }

    /// <summary>服务器给出的玩家一方角色属性，没有时为 null(按配置或本地数据初始化)</summary>
    public CharacterAttributeInfo GetPlayerAttribute(int characterId)
    {
        CharacterAttributeInfo info;
        // TryGetValue leaves info null for an unknown id, which callers take as "no server data".
        _playerAttributeDict.TryGetValue(characterId, out info);
        return info;
    }

    public CharacterAttributeInfo GetEnemyAttribute(int characterId)
    {
        CharacterAttributeInfo info;
        _enemyAttributeDict.TryGetValue(characterId, out info);
        return info;
    }

    public CharacterAttributeInfo GetCharacterAttributeById(Camp camp, int characterId)
    {
        // Any camp other than Player, Enemy included, reads the enemy table; Self has Player's
        // value and reads the player table.
        return camp == Camp.Player ? GetPlayerAttribute(characterId) : GetEnemyAttribute(characterId);
    }

    /// <summary>灵骸继承的属性比例：没有比例配置，灵骸完整继承死亡角色的属性</summary>
    public SkeletonInheritRatio GetSkeletonInheritRatio(CharacterAttributeInfo info)
    {
        // The info argument is not read; every field gets FULL_RATIO.
        SkeletonInheritRatio ratio;
        ratio.hp = FULL_RATIO;
        ratio.mp = FULL_RATIO;
        ratio.sta = FULL_RATIO;
        ratio.atk = FULL_RATIO;
        ratio.def = FULL_RATIO;
        ratio.crit = FULL_RATIO;
        return ratio;
    }
    #endregion
}
