/*
 * Client state for the destiny mode: the selected character and difficulty, today's per-character
 * info, and the highest passed difficulty per character. OnResDestinyInfo overwrites all
 * server-driven fields and picks a default selection when the current one is gone. CanStartDestiny
 * gates both StartDestiny and MopDestiny. Battle results return through OnBattleFinished, which
 * builds local rewards and reports via SendFinish. Mop rewards arrive later through
 * OnResDestinyReward. GetDestinyFightConfig maps a 1-based difficulty to the character's configs
 * sorted by Id. GetNewDifficulty and GetMaxValidDifficulty walk down from there to find an opened,
 * level-appropriate difficulty.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 宿命副本(BattleSystemType.Destiny): 选中的角色(CharacterId, 即出战角色, 改变时发出 OnFightCharacterChangeEvent)和难度(FightDifficult, 从 1 开始)，
/// 开始宿命战斗(StartDestiny)，宿命战斗结束时发出 DestinyFinishedEvent。
/// 一个角色的各难度是宿命副本关卡表(DestinyFightConfig)中该角色的关卡按 Id 排的顺序；关卡 Id 即战斗关卡(LevelResourceConfig)的 id。
/// 服务器给出各宿命角色今天挑战过的难度(DestinyInfo.LastDifficulty, 0 为未挑战; 每天一次)、胜过的最高难度(下一难度随之开启)
/// 和刷新次数; 战斗结束或扫荡(VIP 特权 MopDestiny, 胜过的难度)时服务器记下结果并发放奖励(RevealItem)。
/// 刷新(VIP 特权 DetinyRefreshTimes 次, 花魂石)让今天挑战过的角色可以再挑战。
/// </summary>
public class DestinyMgr : LevelUnlockSystem
{
    /// <summary>
    /// The setting with id 1 supplies the open level used by OpenLevel, ReqDestinyRefresh and
    /// CanStartDestiny.
    /// </summary>
    public static DestinyFightSetting GetDestinyFightSetting()
    {
        return Singleton<ConfigManager>.Instance.DestinyFightSettings.GetConfigById(1);
    }

    #region member
    private int _characterId;
    /// <summary>
    /// Starts at 1 because difficulties are 1-based; OnLogout restores it.
    /// </summary>
    private int _fightDifficult = 1;
    private List<DestinyInfo> _destinyInfos = new List<DestinyInfo>();
    /// <summary>
    /// Filled only from OnResDestinyInfo. TryGetValue leaves a missing key as 0, meaning nothing
    /// passed yet.
    /// </summary>
    private Dictionary<int, int> _passedDifficulties = new Dictionary<int, int>(); // 角色 -> 胜过的最高难度
    private int _refreshTimes; // 今天已刷新的次数
    /// <summary>
    /// Soul price of the next refresh, as sent by the server.
    /// </summary>
    private int _curRefreshCost;
    private float _refreshLeftTime;
    private TimerEvent _tickEvent;
    /// <summary>
    /// Multiplies the item counts of the locally built reward list in OnBattleFinished.
    /// </summary>
    private int _rewardMulitply = 1;
    private bool _isBattleSuccess;
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();
    private List<MopReward> _mopRewardList = new List<MopReward>();
    #endregion

    #region Event
    public event Callback<int> OnFightCharacterChangeEvent; // 新的出战角色 id
    public event Callback<bool> DestinyFinishedEvent; // 宿命战斗结束，是否胜利
    public event Callback DestinyInfoChangedEvent;
    public event Callback OnRefreshTimesChangedEvent;
    public event Callback OnDestinyTickEvent; // 每秒, 到每日重置的时间
    public event Callback MopEnabledChangedEvent;
    public event Callback MopFinishedEvent;
    public event Callback OnRewardMultiplyChangeEvent;
    #endregion

    #region property
    /// <summary>
    /// 选中的宿命角色, 也是出战的角色
    /// </summary>
    public int CharacterId
    {
        get { return _characterId; }
        set
        {
            // The early return makes OnFightCharacterChangeEvent fire only on a real change.
            if (_characterId == value)
            {
                return;
            }
            _characterId = value;
            if (OnFightCharacterChangeEvent != null)
            {
                OnFightCharacterChangeEvent(_characterId);
            }
        }
    }

    /// <summary>
    /// 选中的难度(1 为第一个)
    /// </summary>
    public int FightDifficult
    {
        get { return _fightDifficult; }
        // No check happens here; CanStartDestiny validates the value later.
        set { _fightDifficult = value; }
    }
    #endregion

    public List<DestinyInfo> DestinyInfos
    {
        get { return _destinyInfos; }
    }

    public int RefreshTimesLeft
    {
        // Clamped at 0, so a lowered VIP maximum gives 0 rather than a negative number. For
        // example, max 2 with 3 used gives 0.
        get { return Mathf.Max(0, MaxRefreshTimes - _refreshTimes); }
    }

    /// <summary>每天可刷新的次数(VIP 特权)</summary>
    public int MaxRefreshTimes
    {
        // Read live from the VIP privilege on every access, which is why OnVipPrivilegeChange
        // raises OnRefreshTimesChangedEvent.
        get { return Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.DetinyRefreshTimes).GetFunctionValue(); }
    }

    public int CurRefreshCost
    {
        get { return _curRefreshCost; }
    }

    /// <summary>到每日重置(挑战和刷新次数恢复)的秒数</summary>
    public float RefreshLeftTime
    {
        get { return _refreshLeftTime; }
    }

    public bool IsMopEnabled
    {
        get { return Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.MopDestiny).IsFunctionOpen(); }
    }

    public int RewardMulitply
    {
        get { return _rewardMulitply; }
    }

    public bool IsBattleSuccess
    {
        get { return _isBattleSuccess; }
    }

    /// <summary>上一次胜利的奖励</summary>
    public List<ItemInfo> RewardItems
    {
        get { return _rewardItems; }
    }

    public List<MopReward> MopRewardList
    {
        get { return _mopRewardList; }
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.Destiny; }
    }

    protected override int OpenLevel
    {
        get { return GetDestinyFightSetting().NeedPlayerLevel; }
    }

    public override void Init()
    {
        base.Init();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Battle.OnBattleFinishedEvent += OnBattleFinished;
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResDestinyInfoMessage += OnResDestinyInfo;
        protocol.OnResDestinyRewardMessage += OnResDestinyReward;
        // A one-second timer drives the reset countdown. Unit cancels it.
        _tickEvent = Singleton<TimerEventMgr>.Instance.Add(1.0f, OnTick, 0, 1.0f, TimeType.Unscaled);
    }

    public override void Unit()
    {
        base.Unit();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The null guards let Unit run even when either singleton instance is already gone.
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
            gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResDestinyInfoMessage -= OnResDestinyInfo;
            net.Protocol.OnResDestinyRewardMessage -= OnResDestinyReward;
        }
        if (_tickEvent != null)
        {
            _tickEvent.Cancel();
            _tickEvent = null;
        }
    }

    public override void OnLogout()
    {
        // Setting the field directly, not CharacterId, keeps OnFightCharacterChangeEvent from
        // firing on logout.
        _characterId = 0;
        _fightDifficult = 1;
        _destinyInfos.Clear();
        _passedDifficulties.Clear();
        _refreshTimes = 0;
        _rewardItems.Clear();
        _mopRewardList.Clear();
    }

    private void OnTick()
    {
        // Once the countdown reaches 0, ticks stop raising OnDestinyTickEvent until a new info
        // message sets the time. For example, 1.5 goes to 0.5 and then to 0.
        if (_refreshLeftTime <= 0f)
        {
            return;
        }
        _refreshLeftTime = Mathf.Max(0f, _refreshLeftTime - 1f);
        if (OnDestinyTickEvent != null)
        {
            OnDestinyTickEvent();
        }
    }

    private void OnVipPrivilegeChange()
    {
        // A VIP change can alter both the mop privilege and MaxRefreshTimes, so both events are
        // raised.
        if (MopEnabledChangedEvent != null)
        {
            MopEnabledChangedEvent();
        }
        if (OnRefreshTimesChangedEvent != null)
        {
            OnRefreshTimesChangedEvent();
        }
    }

    public void ReqDestinyInfo()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqDestinyInfoMessage(), false);
    }

    /// <summary>刷新：今天挑战过的角色可以再挑战</summary>
    public RefreshDestinyResult ReqDestinyRefresh()
    {
        // Checks run in the order level, times left, then soul. Success only means the request was
        // sent.
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel < GetDestinyFightSetting().NeedPlayerLevel)
        {
            return RefreshDestinyResult.NotOpen;
        }
        if (RefreshTimesLeft <= 0)
        {
            return RefreshDestinyResult.NotEnoughTimesRefresh;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < _curRefreshCost)
        {
            return RefreshDestinyResult.NotEnoughSoulRefresh;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqDestinyRefreshMessage(), false);
        return RefreshDestinyResult.Success;
    }

    private void OnResDestinyInfo(Message msg)
    {
        ResDestinyInfoMessage message = (ResDestinyInfoMessage)msg;
        _destinyInfos = message.GetDestinyInfos();
        _passedDifficulties.Clear();
        List<int> passed = message.GetPassedDifficulties();
        // Passed difficulties are paired with infos by index, and the loop stops at the shorter
        // list. A character without a matching entry has no key and reads as 0 passed.
        for (int i = 0; i < _destinyInfos.Count && i < passed.Count; i++)
        {
            _passedDifficulties[_destinyInfos[i].Character] = passed[i];
        }
        _refreshTimes = message.RefreshTimes;
        _curRefreshCost = message.RefreshCost;
        _refreshLeftTime = message.RefreshLeftTime;
        // When the selection is 0 or no longer listed, the first character is chosen. Its
        // difficulty is set after the setter's event fires, so listeners still see the old
        // difficulty.
        if (GetDestinyInfo(_characterId) == null && _destinyInfos.Count > 0)
        {
            CharacterId = _destinyInfos[0].Character;
            _fightDifficult = GetMaxValidDifficulty(_destinyInfos[0]);
        }
        if (OnRefreshTimesChangedEvent != null)
        {
            OnRefreshTimesChangedEvent();
        }
        if (DestinyInfoChangedEvent != null)
        {
            DestinyInfoChangedEvent();
        }
    }

    private void OnResDestinyReward(Message msg)
    {
        ResDestinyRewardMessage message = (ResDestinyRewardMessage)msg;
        // A non-mop reply replaces the reward list built in OnBattleFinished and raises no event.
        // A mop reply is wrapped in a single MopReward and announced.
        if (message.IsMop == 0)
        {
            _rewardItems = message.GetRewards();
            return;
        }
        MopReward reward = new MopReward();
        reward.SetRewardInfo(message.GetRewards());
        _mopRewardList = new List<MopReward> { reward };
        if (MopFinishedEvent != null)
        {
            MopFinishedEvent();
        }
    }

    public DestinyInfo GetDestinyInfo(int characterId)
    {
        return _destinyInfos.Find(delegate (DestinyInfo info) { return info.Character == characterId; });
    }

    /// <summary>开启的最新难度：胜过的最高难度的下一难度(不超过最高难度)</summary>
    public static int GetNewDifficulty(DestinyInfo info)
    {
        int passed;
        // This static method reads the manager instance through GameManager.
        Singleton<GameManager>.Instance.DestinyMgr._passedDifficulties.TryGetValue(info.Character, out passed);
        int difficulty = passed + 1;
        // Walks down past difficulties that have no config. For example, passed 3 with only 3
        // configs tries 4, then settles on 3. Passed 0 returns 1 without a lookup.
        while (difficulty > 1 && GetDestinyFightConfig(info.Character, difficulty) == null)
        {
            difficulty--;
        }
        return difficulty;
    }

    /// <summary>玩家等级够的难度</summary>
    public bool IsValidDifficult(int characterId, int difficulty)
    {
        DestinyFightConfig config = GetDestinyFightConfig(characterId, difficulty);
        return config != null && Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel >= config.LevelNeed;
    }

    /// <summary>已开启且玩家等级够的最高难度(至少为 1)</summary>
    public int GetMaxValidDifficulty(DestinyInfo info)
    {
        int difficulty = GetNewDifficulty(info);
        // Lowers the opened difficulty until the player level meets LevelNeed. For example, opened
        // 3 with a level that only allows 2 returns 2; the floor is 1 even if 1 is not valid.
        while (difficulty > 1 && !IsValidDifficult(info.Character, difficulty))
        {
            difficulty--;
        }
        return difficulty;
    }

    public static float GetCharacterFightAbility(int characterId)
    {
        Character character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(characterId);
        // Returns 0 when the player does not own the character.
        return character != null ? character.FightAbility : 0f;
    }

    /// <summary>能否以选中的角色和难度开始宿命战斗</summary>
    public StartDestinyResult CanStartDestiny()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        DestinyInfo info = GetDestinyInfo(_characterId);
        DestinyFightConfig config = GetDestinyFightConfig(_characterId, _fightDifficult);
        // The order of checks decides which reason is reported. For example, a character already
        // challenged today gives IsFinished even when the level is too low for the difficulty.
        if (gameMgr.MainPlayer.PlayerInfo.PlayerLevel < GetDestinyFightSetting().NeedPlayerLevel || info == null || config == null)
        {
            return StartDestinyResult.NotOpen;
        }
        if (gameMgr.Battle.IsInBattle)
        {
            return StartDestinyResult.InFighting;
        }
        if (!gameMgr.MainPlayer.IsCharacterUnlocked(_characterId))
        {
            return StartDestinyResult.CharacterLock;
        }
        // Any difficulty challenged today blocks the character until a refresh or the daily reset.
        if (info.LastDifficulty > 0)
        {
            return StartDestinyResult.IsFinished;
        }
        if (!IsValidDifficult(_characterId, _fightDifficult))
        {
            return StartDestinyResult.LevelNotEnough;
        }
        // Rejects difficulties above the opened one, which is passed + 1 capped at the last
        // config.
        if (_fightDifficult > GetNewDifficulty(info))
        {
            return StartDestinyResult.DifficultyIsLocked;
        }
        if (gameMgr.MainPlayer.PlayerInfo.Health < config.Cost)
        {
            return StartDestinyResult.HealthNotEnough;
        }
        return StartDestinyResult.Success;
    }

    /// <summary>扫荡选中的角色和难度(VIP 特权, 胜过的难度)：不经战斗得到奖励, 结果由 MopFinishedEvent 发出</summary>
    public StartDestinyResult MopDestiny()
    {
        if (!IsMopEnabled)
        {
            return StartDestinyResult.VipNotEnough;
        }
        // Mopping passes the same gates as a battle, so the character must not have been
        // challenged today, health must suffice and no battle may be running.
        StartDestinyResult result = CanStartDestiny();
        if (result != StartDestinyResult.Success)
        {
            return result;
        }
        int passed;
        _passedDifficulties.TryGetValue(_characterId, out passed);
        // Only passed difficulties can be mopped. For example, passed 2 allows difficulties 1 and
        // 2.
        if (_fightDifficult > passed)
        {
            return StartDestinyResult.DifficultyNotPassed;
        }
        // No rewards are built locally; they come from the server through OnResDestinyReward.
        SendFinish(true, true);
        return StartDestinyResult.Success;
    }

    private void SendFinish(bool isSuccess, bool isMop)
    {
        ReqDestinyFinishMessage req = new ReqDestinyFinishMessage();
        req.Character = _characterId;
        req.Difficulty = _fightDifficult;
        req.IsSuccess = isSuccess ? 1 : 0;
        req.IsMop = isMop ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    /// <summary>
    /// 以选中的角色和难度开始宿命战斗
    /// </summary>
    public void StartDestiny()
    {
        // Expects CanStartDestiny to have returned Success so the config exists. The config's Id
        // is passed as the battle level id.
        DestinyFightConfig config = GetDestinyFightConfig(_characterId, _fightDifficult);
        Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.Destiny, config.Id, _characterId, 0f, null, 1);
    }

    private void OnBattleFinished(bool isSuccess)
    {
        // The battle-finished event is shared by all battle types, so only destiny battles are
        // handled.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.Destiny)
        {
            return;
        }
        _isBattleSuccess = isSuccess;
        if (isSuccess)
        {
            _rewardItems = new List<ItemInfo>();
            // Rewards use the current character and difficulty, so these must not change between
            // StartDestiny and the end of the battle.
            foreach (RevealItem item in GetDestinyFightConfig(_characterId, _fightDifficult).RevealItem)
            {
                ItemInfo reward = new ItemInfo();
                reward.ItemId = item.id;
                reward.ItemCount = item.count * _rewardMulitply;
                _rewardItems.Add(reward);
            }
        }
        SendFinish(isSuccess, false); // 服务器记下结果, 胜利时发放奖励
        if (DestinyFinishedEvent != null)
        {
            DestinyFinishedEvent(isSuccess);
        }
    }

    /// <summary>
    /// 角色某难度(1 为第一个)的宿命关卡, 没有时为 null
    /// </summary>
    public static DestinyFightConfig GetDestinyFightConfig(int characterId, int difficulty)
    {
        // Scans every destiny config on each call. Sorting by Id defines the difficulty order. For
        // example, ids 105, 101 and 103 give difficulty 1 = 101, 2 = 103 and 3 = 105.
        List<DestinyFightConfig> configList = new List<DestinyFightConfig>();
        foreach (DestinyFightConfig config in Singleton<ConfigManager>.Instance.DestinyFightConfigs.Configs.Values)
        {
            if (config.CharacterID == characterId)
            {
                configList.Add(config);
            }
        }
        configList.Sort(delegate (DestinyFightConfig a, DestinyFightConfig b) { return a.Id.CompareTo(b.Id); });

        // Out-of-range difficulties, including 0 and any character without configs, return null.
        // The warning is logged only in debug builds.
        if (difficulty < 1 || difficulty > configList.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to find DestinyFightConfig of character {0}, difficulty {1}.", characterId, difficulty));
            }
            return null;
        }
        return configList[difficulty - 1];
    }
}
