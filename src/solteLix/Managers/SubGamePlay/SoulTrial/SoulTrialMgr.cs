/*
 * Mirrors a staged trial mode on the client: it holds the server's trial progress, per-character
 * HP and rewards, picks which character fights next, and checks the start, restart, reward,
 * opponent and mop requests before sending them. Server replies come in through the Protocol
 * handlers subscribed in the constructor. ResSoulTrialInfo feeds the SoulTrialInfo setter, which
 * recomputes the used resets, trial state, current trial id, global state and mop flag in that
 * order. GameManager battle events toggle IsInBattle, which also locks the battle system, and a
 * finished battle is reported only once both the local finish and the server's info message have
 * arrived, in either order. The chosen character for each player id is cached in a JSON text file,
 * loaded in Init and written in Save.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using Newtonsoft.Json;

public class SoulTrialMgr : GameSystem
{
    /// <summary>
    /// Server-reported HP for each character, on a 0–10000 scale where 10000 is full and 0 marks
    /// the character as used up; _soulTrialCharacters is always rebuilt from this list.
    /// </summary>
    private List<SoulTrialHp> _soulTrialHpList = new List<SoulTrialHp>();
    /// <summary>
    /// View derived from _soulTrialHpList that keeps only characters the main player owns and is
    /// sorted by ascending charId; it is handed to battle preparation and battle start.
    /// </summary>
    private List<CharacterExtra> _soulTrialCharacters = new List<CharacterExtra>();
    /// <summary>
    /// Latest server snapshot; it is null after login until the first ResSoulTrialInfo arrives.
    /// </summary>
    private SoulTrialInfo _soulTrialInfo;
    private SoulTrialOppenentInfo _soulTrialOppenentInfo;
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();
    private List<MopReward> _mopRewardList = new List<MopReward>();
    private int _curTrialId;
    /// <summary>
    /// Backing field for IsInBattle, whose setter copies the value into Battle.IsBattleLocked.
    /// </summary>
    private bool _isInBattle;
    private SoulTrialState _curSoulTrialState;
    private SoulTrialGlobalState _soulTrialGlobalState;
    private int _curSoulTrialCharacterId;
    private bool _isOpened;
    /// <summary>
    /// Battle outcome held back until the server confirms, then passed to OnSoulTrialFinishedEvent.
    /// </summary>
    private bool _isSoulTrialSuccess;
    /// <summary>
    /// Set when an info message arrives during a battle; together with _isSoulTrialFinish it
    /// decides when SoulTrialFinished may fire.
    /// </summary>
    private bool _isSoulTrialConfirmed;
    private bool _isSoulTrialFinish;
    /// <summary>
    /// Maps a player id to the last chosen character id, so each account on the device keeps its
    /// own choice; Save persists it as JSON.
    /// </summary>
    private Dictionary<long, int> _cachedSoulTrialCharacterDict;
    private int _maxResetTimes;
    private int _usedResetTimes;

    /// <summary>
    /// Modulus for GetSoulTrialRound, so id 20005 gives round 5.
    /// </summary>
    private const int SOUL_TRIAL_BASE_ID = 20000;

    public event Callback<bool> OnSoulTrialFinishedEvent;

    public event Callback<bool> OnSoulTrialRewardEvent;

    public event Callback OnSoulTrialStateChangedEvent;

    public event Callback OnUpdateSoulTrialCountEvent;

    public event Callback OnSoulTrialGlobalStateChangedEvent;

    public event Callback OnSoulTrialIdChangedEvent;

    public event Callback OnRewardMultiplyChangeEvent;

    public event Callback OnPrepareSoulTrialEvent;

    public event Callback MopFinishedEvent;

    /// <summary>
    /// Every handler subscribed here is removed again in Destroy; both lists must be kept in step
    /// when handlers are added.
    /// </summary>
    public SoulTrialMgr()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        Protocol protocol = network.Protocol;
        protocol.OnResSoulTrialInfoMessage += ResSoulTrialInfo;
        protocol.OnResStartSoulTrialMessage += ResStartSoulTrial;
        protocol.OnResSoulTrialHpMessage += ResSoulTrialHp;
        protocol.OnResRewardResultMessage += ResRewardResult;
        protocol.OnResSoulTrialOppenentMessage += ResSoulTrialOppenent;
        protocol.OnResUpdateSoulTrialHpMessage += ResUpdateSoulTrialHp;
        protocol.OnResMopSoulTrialMessage += ResMopSoulTrialMessage;
        network.OnLockMsgTimeOutEvent += OnLockMsgTimeOut;

        GameManager gm = Singleton<GameManager>.Instance;
        gm.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        gm.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gm.Battle.OnBattleFinishedEvent += OnBattleFinishedEvent;
        gm.Battle.OnBattleEndEvent += OnBattleEnd;
        gm.Battle.OnBattleStartEvent += OnBattleStart;
        gm.Battle.OnPlayerSpawnEvent += OnPlayerSpawn;
        gm.CampMgr.OnActivitiesChangeEvent += OnActivitiesChange;
        gm.CampMgr.OnActivityChangeEvent += OnActivityChange;
        gm.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
    }

    public int MaxResetTimes
    {
        get
        {
            return _maxResetTimes;
        }
        private set
        {
            // Returning early means OnUpdateSoulTrialCountEvent fires only on a real change.
            if (_maxResetTimes == value)
            {
                return;
            }
            _maxResetTimes = value;
            if (null != this.OnUpdateSoulTrialCountEvent)
            {
                OnUpdateSoulTrialCountEvent();
            }
        }
    }
    public int UsedResetTimes
    {
        get { return _usedResetTimes; }
        private set
        {
            if (_usedResetTimes == value)
            {
                return;
            }
            _usedResetTimes = value;
            if (null != this.OnUpdateSoulTrialCountEvent)
            {
                OnUpdateSoulTrialCountEvent();
            }
        }
    }
    /// <summary>
    /// With MaxResetTimes 3 and UsedResetTimes 1 this gives 2; ReqRestartSoulTrial refuses to send
    /// when it is 0.
    /// </summary>
    public int LeftResetTimes { get { return MaxResetTimes - UsedResetTimes; } }
    public bool IsSoulTrialOpen { get { return _isOpened; } }
    public List<CharacterExtra> SoulTrialCharacters { get { return _soulTrialCharacters; } }

    private bool _canMop;
    /// <summary>
    /// Recomputed only by UpdateCanMopState; CanMopStateChangedEvent fires only when the flag
    /// flips.
    /// </summary>
    public bool CanMop 
    {
        get { return _canMop; }
        private set
        {
            if (_canMop == value)
            {
                return;
            }
            _canMop = value;
            if (null != CanMopStateChangedEvent)
            {
                CanMopStateChangedEvent();
            }
        }
    }
    public event Callback CanMopStateChangedEvent;

    private int _maxMopLevel;
    public int MaxMopLevel
    {
        get { return _maxMopLevel; }
        private set
        {
            if (_maxMopLevel == value)
            {
                return;
            }
            _maxMopLevel = value;
            // CanMop is recomputed before MaxMopLevelChangedEvent is raised, so listeners already
            // see the new mop flag.
            UpdateCanMopState();
            if (null != this.MaxMopLevelChangedEvent)
            {
                MaxMopLevelChangedEvent();
            }
        }
    }
    public event Callback MaxMopLevelChangedEvent;

    /// <summary>
    /// Linear search; returns null when the server has sent no HP for the character, which
    /// StartSoulTrial reports as HpNotEnough.
    /// </summary>
    private SoulTrialHp GetSoulTrialHpByCharacterId(int characterId)
    {
        for (int i = 0; i < _soulTrialHpList.Count; i++)
        {
            if (_soulTrialHpList[i].CharacterId == characterId)
            {
                return _soulTrialHpList[i];
            }
        }
        return null;
    }

    /// <summary>
    /// An id missing from the list, including 0, counts as not used.
    /// </summary>
    private bool IsCharacterUsed(int characterId)
    {
        for (int i = 0; i < _soulTrialCharacters.Count; i++)
        {
            CharacterExtra character = _soulTrialCharacters[i];
            if (character.charId == characterId)
            {
                return character.isUsed;
            }
        }
        return false;
    }

    /// <summary>
    /// Returns 0 when the trial has no config. Otherwise the player level is raised to at least
    /// GoldLevelBase and AddGoldRatio is read in ten-thousandths. For example, GoldBase 100,
    /// GoldLevelBase 20, level 15, PlayerLevelRatio 2 and AddGoldRatio 5000 give 100 + 20 * 2 * 0.5
    /// = 120.
    /// </summary>
    public float GetGoldReward(int soulTrialId)
    {
        float reward = 0.0f;

        var configManager = Singleton<ConfigManager>.Instance;
        
        SoulTrialSetting setting = configManager.SoulTrialSetting.GetConfigById(1);
        SoulTrialConfig config = configManager.SoulTrial.GetConfigById(soulTrialId);
        if (null != config)
        {
            int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
            var levelFactor = Mathf.Max(playerLevel, setting.GoldLevelBase);
            reward = setting.GoldBase + levelFactor * setting.PlayerLevelRatio * (config.AddGoldRatio * 0.0001f);
        }

        return reward;
    }

    /// <summary>
    /// Unlike the other state properties, the setter is public; OnSoulTrialIdChangedEvent fires
    /// only when the id changes.
    /// </summary>
    public int CurSoulTrialId 
    {
        get { return _curTrialId; }
        set
        {
            if (value == _curTrialId)
            {
                return;
            }

            _curTrialId = value;
            if (null != this.OnSoulTrialIdChangedEvent)
            {
                OnSoulTrialIdChangedEvent();
            }
        }
    }

    /// <summary>
    /// 魂匣，全局状态标识
    /// </summary>
    public SoulTrialGlobalState SoulTrialGlobalState 
    {
        get { return _soulTrialGlobalState; }
        // Private so that only the server-driven update paths move the global state.
        private set
        {
            if (value == _soulTrialGlobalState)
            {
                return;
            }

            _soulTrialGlobalState = value;
            if (null != OnSoulTrialGlobalStateChangedEvent)
            {
                OnSoulTrialGlobalStateChangedEvent();
            }
        }
    }

    public SoulTrialState CurSoulTrialState 
    {
        get { return _curSoulTrialState; }
        private set
        {
            if (value == _curSoulTrialState)
            {
                return;
            }
            _curSoulTrialState = value;
            if (null != OnSoulTrialStateChangedEvent)
            {
                OnSoulTrialStateChangedEvent();
            }
        }
    }

    public SoulTrialOppenentInfo SoulTrialOppenentInfo
    {
        get { return _soulTrialOppenentInfo; }
        // Receiving an opponent always moves the trial to Ready and promotes the global state from
        // Initial to InTrial. This setter has no equality check and raises no event of its own;
        // the events come from the two properties it sets.
        private set
        {
            _soulTrialOppenentInfo = value;
            CurSoulTrialState = SoulTrialState.Ready;
            if (SoulTrialGlobalState == SoulTrialGlobalState.Initial)
            {
                SoulTrialGlobalState = SoulTrialGlobalState.InTrial;
            }
        }
    }

    public SoulTrialInfo SoulTrialInfo 
    {
        get { return _soulTrialInfo; }
        // Order matters: UpdateCurSoulTrialState must run before UpdateSoulTrialGlobalState, which
        // reads CurSoulTrialState, and UpdateCanMopState runs last because it reads CurSoulTrialId
        // and the global state.
        private set
        {
            _soulTrialInfo = value;
            UsedResetTimes = _soulTrialInfo.Count;
            UpdateCurSoulTrialState();
            UpdateSoulTrialId();
            UpdateSoulTrialGlobalState();
            UpdateCanMopState();
        }
    }

    public int CurSoulTrialCharacterId 
    { 
        get { return _curSoulTrialCharacterId; } 
        // Each real change is written into the per-player cache dictionary; it reaches disk only
        // when Save runs.
        private set
        {
            if (_curSoulTrialCharacterId == value)
            {
                return;
            }
            _curSoulTrialCharacterId = value;
            CacheSoulTrialCharacter();
        }
    }

    public List<ItemInfo> RewardItems
    {
        get { return _rewardItems; }
    }

    public List<MopReward> MopRewardList
    {
        get { return _mopRewardList; }
    }

    public bool IsInBattle 
    {
        get { return _isInBattle; }
        private set
        {
            if (value == _isInBattle)
            {
                return;
            }

            _isInBattle = value;
            // Keeping the battle lock in step makes StartSoulTrial's IsBattleLocked check refuse a
            // second start while this battle runs.
            Singleton<GameManager>.Instance.Battle.IsBattleLocked = _isInBattle;
        }
    }

    /// <summary>
    /// Upper bound for SoulTrialInfo.Count in ReqAddSoulTrialCount.
    /// </summary>
    private int _maxSoulTrialCount = 1;
    public int MaxSoulTrialCount { get { return _maxSoulTrialCount; } }

    /// <summary>
    /// Activity reward multiplier; it stays at 1 when UpdateRewardMultiply finds no parameter.
    /// </summary>
    private int _rewardMulitply = 1;
    public int RewardMulitply { get { return _rewardMulitply; } }

    /// <summary>
    /// Each group of unsubscriptions is skipped when its singleton is null.
    /// </summary>
    public override void Destroy()
    {
        var network = Singleton<UnityNetWork>.Instance;
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResSoulTrialInfoMessage -= ResSoulTrialInfo;
            protocol.OnResStartSoulTrialMessage -= ResStartSoulTrial;
            protocol.OnResSoulTrialHpMessage -= ResSoulTrialHp;
            protocol.OnResRewardResultMessage -= ResRewardResult;
            protocol.OnResSoulTrialOppenentMessage -= ResSoulTrialOppenent;
            protocol.OnResUpdateSoulTrialHpMessage -= ResUpdateSoulTrialHp;
            protocol.OnResMopSoulTrialMessage -= ResMopSoulTrialMessage;
            network.OnLockMsgTimeOutEvent -= OnLockMsgTimeOut;
        }

        var gm = Singleton<GameManager>.Instance;
        if (gm != null)
        {
            gm.Battle.OnBattleFinishedEvent -= OnBattleFinishedEvent;
            gm.Battle.OnBattleEndEvent -= OnBattleEnd;
            gm.Battle.OnBattleStartEvent -= OnBattleStart;
            gm.Battle.OnPlayerSpawnEvent -= OnPlayerSpawn;
            gm.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gm.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gm.CampMgr.OnActivitiesChangeEvent -= OnActivitiesChange;
            gm.CampMgr.OnActivityChangeEvent -= OnActivityChange;
            gm.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }
    }

    /// <summary>
    /// Loading the cache here gives _cachedSoulTrialCharacterDict a value before
    /// CacheSoulTrialCharacter or GetCachedSoulTrialCharacter use it.
    /// </summary>
    public override void Init()
    {
        LoadLocalCache();
    }

    /// <summary>
    /// Only the initial login resets state. Fields are written directly, bypassing the setters, so
    /// no change events fire. The reset and mop limits are not cleared here; OnStart recomputes
    /// them.
    /// </summary>
    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _soulTrialInfo = null;
        _curSoulTrialState = SoulTrialState.Prepare;
        _soulTrialGlobalState = SoulTrialGlobalState.Invalid;
        _canMop = false;
        _curTrialId = 0;
        _usedResetTimes = 0;
        _soulTrialHpList.Clear();
        _rewardItems.Clear();
        _soulTrialCharacters.Clear();
        _mopRewardList.Clear();
        _isOpened = false;
    }

    /// <summary>
    /// Passing Level reruns the open check against the current level, and OnVipPrivilegeChange
    /// refreshes the reset and mop limits before a character is chosen.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        IsInBattle = false;
        OnPlayerAttributeChanged(PlayerAttributeType.Level, 0);
        OnVipPrivilegeChange();
        if (IsSoulTrialOpen)
        {
            InitSoulTrialCharacterId();
        }
    }

    /// <summary>
    /// Prefers the cached character unless it is used up. Otherwise it takes the first unused
    /// character in ascending id order, or 0 when every character is used.
    /// </summary>
    private void InitSoulTrialCharacterId()
    {
        int characterId = GetCachedSoulTrialCharacter();
        if (characterId == 0)
        {
            CurSoulTrialCharacterId = GetNewSoulTrialCharacter();
        }
        else if (IsCharacterUsed(characterId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Cached character {0} is invalid!", characterId));
            }
            CurSoulTrialCharacterId = GetNewSoulTrialCharacter();
        }
        else
        {
            CurSoulTrialCharacterId = characterId;
        }
    }

    /// <summary>
    /// Opening happens once; after _isOpened is set, later level changes are ignored.
    /// </summary>
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int changeValue)
    {
        if (type != PlayerAttributeType.Level)
        {
            return;
        }

        if (!_isOpened)
        {
            SoulTrialSetting setting = GetSoultrialSetting();
            GameManager gm = Singleton<GameManager>.Instance;
            int level = gm.MainPlayer.PlayerInfo.PlayerLevel;
            // With NeedPlayerLevel 20, level 19 stays closed and level 20 unlocks both systems and
            // selects a character.
            _isOpened = level >= setting.NeedPlayerLevel;
            if (_isOpened)
            {
                gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Soultrial, true, 0);
                gm.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SoulTrialShop, true, 0);
                InitSoulTrialCharacterId();
            }
        }
    }

    /// <summary>
    /// A newly unlocked character joins the trial at full HP without waiting for a server HP
    /// message.
    /// </summary>
    private void OnCharacterInfoChanged(Character character, CharacterChangedType changeType)
    {
        if (changeType == CharacterChangedType.Unlock)
        {
            SoulTrialHp soulTrialHp = new SoulTrialHp();
            soulTrialHp.CharacterId = character.Info.CharId;
            soulTrialHp.CharacterHp = 10000;//满血
            _soulTrialHpList.Add(soulTrialHp);
            UpdateSoulTrialCharacters();

            // If the current pick is used up, switch to the newcomer, which is known to be alive.
            if (IsCharacterUsed(CurSoulTrialCharacterId))
            {
                CurSoulTrialCharacterId = soulTrialHp.CharacterId;
            }
        }
    }

    private void UpdateSoulTrialCharacters()
    {
        _soulTrialCharacters.Clear();
        CharacterExtra character;
        MainPlayer player = Singleton<GameManager>.Instance.MainPlayer;
        // i holds the count and j is the index.
        for (int i = _soulTrialHpList.Count, j = 0; j < i; j++)
        {
            SoulTrialHp sth = _soulTrialHpList[j];
            Character playerCharacter = player.FindCharacterById(sth.CharacterId);
            if (playerCharacter != null)
            {
                character.charId = sth.CharacterId;
                // Only HP exactly 0 marks a character as used.
                character.isUsed = sth.CharacterHp == 0;
                // Scales to 0–1, so 2500 becomes 0.25.
                character.hp = sth.CharacterHp * 0.0001f;
                character.state = CharacterExtraState.None;
                _soulTrialCharacters.Add(character);
            }
        }
        _soulTrialCharacters.Sort(SortCharacter);
    }

    /// <summary>
    /// Ascending charId, so GetNewSoulTrialCharacter always returns the lowest-id living character.
    /// </summary>
    private static int SortCharacter(CharacterExtra a, CharacterExtra b)
    {
        if (a.charId > b.charId)
        {
            return 1;
        }
        else if (a.charId < b.charId)
        {
            return -1;
        }
        return 0;
    }

    private void OnBattleStart(bool bSuccess)
    {
        // Acts only on battles this manager started; a failed start clears the flag and unlocks
        // battle.
        if (!IsInBattle)
        {
            return;
        }
        IsInBattle = bSuccess;
    }

    //这个方法可能会于 OnBattleFinishedEvent 之后调用，也可能之前调用
    private void OnBattleEnd()
    {
        // Clears the flag and with it Battle.IsBattleLocked.
        if (!IsInBattle)
        {
            return;
        }
        IsInBattle = false;
    }

    private void OnBattleFinishedEvent(bool isSuccess)
    {
        // Ignores battles not started by this manager.
        if (!IsSoulTrialOpen || !IsInBattle)
        {
            return;
        }
        // Stores the result, tells the server which trial ended and how, then tries to raise the
        // finished event; that event waits until ResSoulTrialInfo has also set
        // _isSoulTrialConfirmed.
        _isSoulTrialSuccess = isSuccess;
        _isSoulTrialFinish = true;
        ReqLevelFinishMessage finishMsg = new ReqLevelFinishMessage();
        finishMsg.LevelDifficultId = _curTrialId;
        // The message carries 1 for success and 0 for failure.
        finishMsg.IsSuccess = isSuccess ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(finishMsg, false);
        // hold result, waitting for confirm
        SoulTrialFinished();
    }

    /// <summary>
    /// Called from both OnBattleFinishedEvent and ResSoulTrialInfo; whichever of the two comes
    /// second raises the event.
    /// </summary>
    private void SoulTrialFinished()
    {
        if (!_isSoulTrialFinish || !_isSoulTrialConfirmed)
        {
            return;
        }

        if (OnSoulTrialFinishedEvent != null)
        {
            OnSoulTrialFinishedEvent(_isSoulTrialSuccess);
        }
    }

    /// <summary>
    /// When the battle spawns a different fighter than the current pick, the manager adopts it and
    /// prepares the battle again with that character.
    /// </summary>
    private void OnPlayerSpawn()
    {
        if (!IsInBattle)
        {
            return;
        }

        GameManager gm = Singleton<GameManager>.Instance;
        int characterId = gm.Battle.CurFightCharacter;
        if (characterId != CurSoulTrialCharacterId)
        {
            CurSoulTrialCharacterId = characterId;
            PrepareSoulTrial();
        }
    }

    /// <summary>
    /// Reads SoulTrialOppenentInfo without a null check, so it requires an opponent message to have
    /// been received.
    /// </summary>
    public void PrepareSoulTrial()
    {
        Singleton<GameManager>.Instance.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.SoulTrial, 
                                                                               CurSoulTrialCharacterId,
                                                                               SoulTrialOppenentInfo.CharacterId,
                                                                               SoulTrialOppenentInfo.StageLevel,
                                                                               SoulTrialOppenentInfo.GrowthLevel, 
                                                                               SoulTrialOppenentInfo.Fighting,
                                                                               SoulTrialOppenentInfo.PlayerLevel,
                                                                               SoulTrialCharacters,
                                                                               false);

        if (OnPrepareSoulTrialEvent != null)
        {
            OnPrepareSoulTrialEvent();
        }
    }

    //获得当前挑战的试炼Id
    private void UpdateSoulTrialId()
    {
        // While a cleared trial still awaits its reward (MaxId > 0 and Reward 0), the current id
        // stays on that trial; otherwise GetSoulTrialId picks the next one.
        if (_soulTrialInfo.MaxId > 0 && _soulTrialInfo.Reward == 0)
        {
            CurSoulTrialId = _soulTrialInfo.MaxId;
        }
        else
        {
            CurSoulTrialId = GetSoulTrialId(_soulTrialInfo);
        }
    }

    private void UpdateSoulTrialGlobalState()
    {
        // MaxId 0 means no trial has been cleared yet.
        if (_soulTrialInfo.MaxId == 0)
        {
            if (CurSoulTrialState == SoulTrialState.Prepare)
            {
                SoulTrialGlobalState = SoulTrialGlobalState.Initial;
            }
            else if (CurSoulTrialState == SoulTrialState.Ready)
            {
                if (Global.DEBUG)
                {
                    if (SoulTrialGlobalState != SoulTrialGlobalState.InTrial)
                    {
                        // Logged only in debug builds; the global state is left as it is.
                        Debug.LogWarning(string.Format("Invalid soul trial state {0}, {1}!", SoulTrialGlobalState, CurSoulTrialState));
                    }
                }
            }
        }
        else
        {
            SoulTrialConfig finalConfig = Singleton<ConfigManager>.Instance.SoulTrial.GetFinalSoulTrialConfig();
            // Everything is passed only when the highest cleared trial is the final config and its
            // reward has been claimed.
            bool isPassAll = _soulTrialInfo.MaxId == finalConfig.Id && _soulTrialInfo.Reward == 1;
            if (isPassAll)
            {
                SoulTrialGlobalState = SoulTrialGlobalState.PassAll;
            }
            else
            {
                SoulTrialGlobalState = SoulTrialGlobalState.InTrial;
            }
        }
    }

    private void UpdateCurSoulTrialState()
    {
        // A pending reward takes priority. ClearEnemy 1 sends the trial back to Prepare. In any
        // other case the state is left unchanged, so Ready set by an opponent message survives.
        if (_soulTrialInfo.MaxId > 0 && _soulTrialInfo.Reward == 0)
        {
            CurSoulTrialState = SoulTrialState.Reward;
        }
        else if (_soulTrialInfo.ClearEnemy == 1)
        {
            bool isPass = _soulTrialInfo.MaxId == 0;
            if (Global.DEBUG && CurSoulTrialState == SoulTrialState.Prepare && !isPass)
            {
                Debug.LogWarning("SoulTrialType is disorder!");
            }
            CurSoulTrialState = SoulTrialState.Prepare;
        }
    }

    private void UpdateCanMopState()
    {
        // For example, with MaxMopLevel 10 and current trial 20012, the level is 12, so mopping is
        // off.
        CanMop = _soulTrialInfo != null &&                                  //获得了对应数据
            _soulTrialInfo.Moped == 0 &&                                    //的确是没有扫荡过
            MaxMopLevel >= GetSoulTrialLevelId(CurSoulTrialId) &&           //最大扫荡级别大于等于当前关卡级别
            SoulTrialGlobalState != SoulTrialGlobalState.PassAll;           //没有完成全部的挑战
    }

    public static SoulTrialConfig GetSoulTrialConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.SoulTrial.GetConfigById(id);
    }

    public static SoulTrialSetting GetSoultrialSetting()
    {
        return Singleton<ConfigManager>.Instance.SoulTrialSetting.GetConfigById(1);
    }

    /// <summary>
    /// MaxId 0 gives the configured first level, the final id stays on the final id, and any other
    /// id advances by one, so 20004 gives 20005.
    /// </summary>
    public static int GetSoulTrialId(SoulTrialInfo info)
    {
        int finalId = Singleton<ConfigManager>.Instance.SoulTrial.GetFinalSoulTrialConfig().Id;
        int targetId = 0;
        int maxId = info.MaxId;
        if (maxId == 0)
        {
            targetId = GetSoultrialSetting().FirstLevel;
        }
        else if (maxId == finalId)
        {
            targetId = maxId;
        }
        else
        {
            targetId = maxId + 1;
        }
        return targetId;
    }

    public static int GetSoulTrialRound(int soulTrialId)
    {
        return soulTrialId % SOUL_TRIAL_BASE_ID;
    }

    /// <summary>
    /// Keeps the last two decimal digits, so 20012 gives level 12.
    /// </summary>
    public static int GetSoulTrialLevelId(int soulTrialId)
    {
        return soulTrialId % 100;
    }

    private static int SortReward(ItemInfo a, ItemInfo b)
    {
        return a.ItemId.CompareTo(b.ItemId);
    }

    private void ResRewardResult(Message msg)
    {
        // Rewards for other SystemType values are ignored.
        ResRewardResultMessage rrrMsg = msg as ResRewardResultMessage;
        if (rrrMsg.SystemType != 2)
        {
            return;
        }
        // Replaces the list with the server's rewards sorted by ItemId, then reports success; a
        // timeout on the reward request reports false instead.
        _rewardItems = rrrMsg.GetRewardInfo();//放置奖励
        _rewardItems.Sort(SortReward);
        if (null != OnSoulTrialRewardEvent)
        {
            OnSoulTrialRewardEvent(true);
        }
    }

    private void ResSoulTrialHp(Message msg)
    {
        ResSoulTrialHpMessage rstrMsg = msg as ResSoulTrialHpMessage;
        // A full HP snapshot replaces the list; the character view is then rebuilt and a character
        // is reselected.
        _soulTrialHpList = rstrMsg.GetSoulTrialHp();
        UpdateSoulTrialCharacters();
        // 初始化战斗角色
        if (IsSoulTrialOpen)
        {
            InitSoulTrialCharacterId();
        }
    }

    /// <summary>
    /// Partial update: only entries whose character id already exists are replaced, so HP for
    /// unknown ids is dropped.
    /// </summary>
    private void ResUpdateSoulTrialHp(Message msg)
    {
        ResUpdateSoulTrialHpMessage rustrMsg = msg as ResUpdateSoulTrialHpMessage;
        List<SoulTrialHp> sthList = rustrMsg.GetSoulTrialHp();
        for (int i = 0; i < sthList.Count; i++)
        {
            SoulTrialHp sth = sthList[i];
            for (int j = 0; j < _soulTrialHpList.Count; j++)
            {
                SoulTrialHp oldSth = _soulTrialHpList[j];
                if (oldSth.CharacterId == sth.CharacterId)
                {
                    _soulTrialHpList[j] = sth;
                    //不可能出现重复的角色Id, 所以直接跳出本层循环
                    break;
                }
            }
        }
        UpdateSoulTrialCharacters();

        //检测当前挑战侠客的死亡与否
        if (IsCharacterUsed(CurSoulTrialCharacterId))
        {
            //将当前挑战侠客自动变更为存活的新的挑战侠客
            CurSoulTrialCharacterId = GetNewSoulTrialCharacter();
        }
    }

    //获得生存侠客
    private int GetNewSoulTrialCharacter()
    {
        // Returns 0 when every character is used up.
        for (int i = 0; i < _soulTrialCharacters.Count; i++)
        {
            CharacterExtra character = _soulTrialCharacters[i];
            if (!character.isUsed)
            {
                return character.charId;
            }
        }
        return 0;
    }

    private void ResSoulTrialInfo(Message msg)
    {
        ResSoulTrialInfoMessage rstiMsg = msg as ResSoulTrialInfoMessage;
        // Assigning through the property reruns the whole state recomputation chain.
        SoulTrialInfo = rstiMsg.SoulTrialInfo;
        if (IsInBattle)
        {
            // means soul trial finished, this message send before battle finished
            _isSoulTrialConfirmed = true;
            // Raises the finished event only if the battle finish has already been recorded
            // locally.
            SoulTrialFinished();
        }
    }

    private void ResSoulTrialOppenent(Message msg)
    {
        ResSoulTrialOppenentMessage rstoMsg = msg as ResSoulTrialOppenentMessage;
        // Moves the trial to Ready through the property setter.
        SoulTrialOppenentInfo = rstoMsg.SoulTrialOppenent;
    }

    private void ResStartSoulTrial(Message msg)
    {
        ResStartSoulTrialMessage rsstMsg = msg as ResStartSoulTrialMessage;
        // Success 0 means the server accepted; IsInBattle then takes StartBattle's return value,
        // so a failed local start also releases the battle lock.
        if (rsstMsg.Success == 0)
        {
            GameManager gm = Singleton<GameManager>.Instance;
            IsInBattle = gm.Battle.StartBattle(BattleSystemType.SoulTrial, rsstMsg.TrialId, CurSoulTrialCharacterId, 0f, SoulTrialCharacters, int.MaxValue);
        }
        else
        {
            IsInBattle = false;
        }
    }

    //对应消息ResMopSoulTrialMessage
    private void ResMopSoulTrialMessage(Message msg)
    {
        ResMopSoulTrialMessage respondMsg = msg as ResMopSoulTrialMessage;
        // A non-zero Result keeps the previous reward list and raises no event.
        if (respondMsg.Result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("mopSoulTrial failed:{0}", respondMsg.Result));
            }
            return;
        }
        //得到具体扫荡次数和对应奖励数据
        _mopRewardList = respondMsg.GetSoulTrialMopReward();

        // Listeners read MopRewardList after this fires.
        if (null != MopFinishedEvent)
        {
            MopFinishedEvent();
        }
    }

    //扫荡
    private void ReqMopSoulTrial()
    {
        ReqMopSoulTrialMessage mopMsg = new ReqMopSoulTrialMessage();
        // Sent only through MopSoulTrial, after CanMopSoulTrial returns Success.
        Singleton<UnityNetWork>.Instance.SendMessage(mopMsg);
    }

    /// <summary>
    /// Returns true only when the request was sent: the mode must be open, the count below
    /// _maxSoulTrialCount and the player's Soul at least AddCountCost.
    /// </summary>
    public bool ReqAddSoulTrialCount()
    {
        if (!IsSoulTrialOpen)
        {
            return false;
        }
        if (_soulTrialInfo.Count >= _maxSoulTrialCount)
        {
            return false;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < GetSoultrialSetting().AddCountCost)
        {
            return false;
        }
        ReqAddSoulTrialCountMessage reqMsg = new ReqAddSoulTrialCountMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
        return true;
    }

    /// <summary>
    /// Checks run in order and the first failure is returned; a character with no HP entry or HP 0
    /// gives HpNotEnough. On success the character becomes current and the request goes out.
    /// </summary>
    public SoulTrialFailType StartSoulTrial(int characterId)
    {
        if (!IsSoulTrialOpen)
        {
            return SoulTrialFailType.Invalid;
        }

        if (_curSoulTrialState != SoulTrialState.Ready)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("SoulTrialType:{0} Can't StartSoulTrial", _curSoulTrialState));
            }
            return SoulTrialFailType.InvalidSoulTrialType;
        }
        if (Singleton<GameManager>.Instance.Battle.IsBattleLocked)
        {
            return SoulTrialFailType.InSoulTrial;
        }
        if (IsInBattle)
        {
            return SoulTrialFailType.InSoulTrial;
        }

        SoulTrialHp hp = GetSoulTrialHpByCharacterId(characterId);
        if (hp == null || hp.CharacterHp <= 0)
        {
            return SoulTrialFailType.HpNotEnough;
        }

        CurSoulTrialCharacterId = characterId;
        ReqStartSoulTrial();

        return SoulTrialFailType.Success;
    }

    private void ReqStartSoulTrial()
    {
        // Setting IsInBattle before sending makes repeated StartSoulTrial calls fail with
        // InSoulTrial while the reply is pending; both finish flags are cleared for the new
        // battle.
        IsInBattle = true;
        _isSoulTrialFinish = false;
        _isSoulTrialConfirmed = false;
        ReqStartSoulTrialMessage rstMsg = new ReqStartSoulTrialMessage();
        rstMsg.TrialId = _curTrialId;
        rstMsg.CharacterId = CurSoulTrialCharacterId;
        Singleton<UnityNetWork>.Instance.SendMessage(rstMsg);
    }

    public void ReqRestartSoulTrial()
    {
        if (!IsSoulTrialOpen)
        {
            return;
        }
        // A restart is refused while a reward is pending, and also when no resets are left.
        if (_curSoulTrialState == SoulTrialState.Reward)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Invalid Soul trial state!");
            }
            return;
        }
        if (LeftResetTimes == 0)
        {
            return;
        }
        ReqRestartSoulTrialMessage rrstMsg = new ReqRestartSoulTrialMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(rrstMsg);
    }

    /// <summary>
    /// Returns true only when the state is Reward and the request was sent; the result arrives
    /// through ResRewardResult or the timeout handler.
    /// </summary>
    public bool ReqRewardSoulTrial()
    {
        if (!IsSoulTrialOpen)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ReqRewardSoulTrial SoulTrial is not Open!");
            }
            return false;
        }
        if (_curSoulTrialState != SoulTrialState.Reward)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("ReqRewardSoulTrial SoulTrialType mismatch, current type: {0}", _curSoulTrialState));
            }
            return false;
        }
        ReqRewardSoulTrialMessage rstMsg = new ReqRewardSoulTrialMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(rstMsg);
        return true;
    }

    public void ReqGetSoulTrialOppenent()
    {
        if (!IsSoulTrialOpen)
        {
            return;
        }
        // An opponent can only be requested from Prepare; its reply moves the state to Ready.
        if (_curSoulTrialState != SoulTrialState.Prepare)
        {
            return;
        }
        ReqGetSoulTrialOppenentMessage rgstoMsg = new ReqGetSoulTrialOppenentMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(rgstoMsg);
    }

    private void OnLockMsgTimeOut(LockMsgInfo lockMsgInfo)
    {
        // A timed-out start releases the battle flag and lock, and a timed-out reward request
        // reports false to reward listeners.
        if (lockMsgInfo.MsgType == typeof(ReqStartSoulTrialMessage))
        {
            IsInBattle = false;
        }
        else if (lockMsgInfo.MsgType == typeof(ReqRewardSoulTrialMessage))
        {
            if (null != OnSoulTrialRewardEvent)
            {
                OnSoulTrialRewardEvent(false);
            }
        }
    }

    //检测是否可以扫荡
    public MopSoulTrialResult CanMopSoulTrial()
    {
        // The check order sets which reason is reported: with MaxMopLevel 0, VipNotEnough is
        // returned even while the trial is Ready.
        if (MaxMopLevel == 0)
        {
            return MopSoulTrialResult.VipNotEnough;
        }
        if (CurSoulTrialState == SoulTrialState.Ready)
        {
            return MopSoulTrialResult.InReady;
        }
        if (CurSoulTrialState == SoulTrialState.Reward)
        {
            return MopSoulTrialResult.InReward;
        }
        if (GetSoulTrialLevelId(CurSoulTrialId) > MaxMopLevel ||
            SoulTrialGlobalState == SoulTrialGlobalState.PassAll)
        {
            return MopSoulTrialResult.PassedMaxMopSoulTrialLevel;
        }
        if (_soulTrialInfo.Moped == 1)
        {
            return MopSoulTrialResult.AlreadyMopInThisRound;
        }
        return MopSoulTrialResult.Success;
    }

    public MopSoulTrialResult MopSoulTrial()
    {
        // The request is sent only on Success; otherwise the reason is returned unchanged.
        MopSoulTrialResult ret = CanMopSoulTrial();
        if (ret == MopSoulTrialResult.Success)
        {
            ReqMopSoulTrial();
        }
        return ret;
    }

    private void LoadLocalCache()
    {
        // A missing or empty file gives an empty dictionary.
        string json = ResourceManager.LoadTextFile("Cache/SoulTrialCache", ".txt");
        if (string.IsNullOrEmpty(json))
        {
            _cachedSoulTrialCharacterDict = new Dictionary<long, int>();
        }
        else
        {
            _cachedSoulTrialCharacterDict = JsonConvert.DeserializeObject<Dictionary<long, int>>(json);
        }
    }

    private void CacheSoulTrialCharacter()
    {
        // Without player info nothing is cached.
        PlayerBaseInfo info = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        if (info == null)
        {
            return;
        }

        long playerId = info.PlayerId;
        if (_cachedSoulTrialCharacterDict.ContainsKey(playerId))
        {
            _cachedSoulTrialCharacterDict[playerId] = CurSoulTrialCharacterId;
        }
        else
        {
            _cachedSoulTrialCharacterDict.Add(info.PlayerId, CurSoulTrialCharacterId);
        }
    }

    public override void Save()
    {
        if (_cachedSoulTrialCharacterDict == null)
        {
            return;
        }
        // A null dictionary, for example before Init, means nothing is saved.
        string json = JsonConvert.SerializeObject(_cachedSoulTrialCharacterDict, Formatting.None);
        ResourceManager.SaveTextFile("Cache/SoulTrialCache", json, ".txt");
    }

    private int GetCachedSoulTrialCharacter()
    {
        long playerId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        int cachedCharacterId = 0;
        // TryGetValue leaves 0 for an unknown player, which InitSoulTrialCharacterId reads as no
        // cached choice.
        _cachedSoulTrialCharacterDict.TryGetValue(playerId, out cachedCharacterId);
        return cachedCharacterId;
    }

    private void OnActivitiesChange()
    {
        UpdateRewardMultiply();
    }

    private void OnVipPrivilegeChange()
    {
        VipMgr vipMgr = Singleton<GameManager>.Instance.VipMgr;
        PrivilegeInfo info = vipMgr.GetVipInfo(PrivilegeID.SoulTrialResetTimes);
        // One reset is always allowed, plus the VIP value, so a privilege value of 2 gives 3.
        MaxResetTimes = info.GetFunctionValue() + 1;

        info = vipMgr.GetVipInfo(PrivilegeID.MaxMopSoulTrialLevel);
        // A value of 0 makes CanMopSoulTrial report VipNotEnough.
        MaxMopLevel = info.GetFunctionValue();
    }

    private void OnActivityChange(CampType type)
    {
        if (type == CampType.FightReward)
        {
            UpdateRewardMultiply();
        }
    }

    private void UpdateRewardMultiply()
    {
        int multiply = 1;
        // A result of -1 leaves the multiplier at 1; any other value is used as the multiplier
        // itself.
        int param = Singleton<GameManager>.Instance.CampMgr.GetOpenedSystemParam(CampType.FightReward, 2);
        if (param != -1)
        {
            multiply = param;
        }
        // OnRewardMultiplyChangeEvent fires only when the multiplier actually changes.
        if (multiply != _rewardMulitply)
        {
            _rewardMulitply = multiply;
            if (null != OnRewardMultiplyChangeEvent)
            {
                OnRewardMultiplyChangeEvent();
            }
        }
    }
}
