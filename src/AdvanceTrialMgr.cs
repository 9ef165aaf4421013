/*
 * Tracks the player's progress in the advance-trial battle mode and turns server updates into UI
 * events. A trial id packs a boss id and a 1-based level as bossId * 100 + level, and the static
 * helpers split or rebuild ids to reach the level configs. OnResAdvanceTrialInfo takes state from
 * the server: it replaces the passed ids, the per-boss ranking, the bought count and the remaining
 * attempts, then raises either the init events or per-id update events. A challenge runs
 * SelectBoss, then CanStartAdvanceTrial, then StartAdvanceTrial, and OnBattleFinished reports the
 * selected trial id and the result back to the server. Init subscribes to battle and network
 * events, Unit removes those subscriptions, and OnLogout resets every field.
 */
using System.Collections.Generic;

/// <summary>
/// 进阶试炼(BattleSystemType.AdvanceTrial)
/// 出战的角色(FightingCharacter)改变时发出 FightCharacterChangedEvent; 剩余挑战次数改变时发出 LeftFightTimesChangedEvent; 登出时清空
/// 每个 boss(AdvanceTrialBossConfig)有 MaxLevel 层试炼, 试炼 id 为 boss id * 100 + 层(从 1 开始)(AdvanceTrialLevelConfig);
/// 前置试炼(ActiveCondition)胜过后 boss 开启, 按层挑战, 胜过全部层即通过。每次挑战用掉一次次数(每天 DefaultTicket 次, 可用魂石购买 BuyTimes 次)。
/// 服务器给出次数、胜过的试炼和各 boss 进度最高的玩家(排行)。
/// </summary>
public class AdvanceTrialMgr : LevelUnlockSystem
{
    /// <summary>
    /// Every id split relies on a boss's MaxLevel staying below this value; for example id 1203
    /// splits into boss 12, level 3.
    /// </summary>
    private const int LEVELS_PER_BOSS = 100; // 试炼 id = boss id * 100 + 层

    private int _fightingCharacter;
    private int _curAdvanceTrialId; // 当前的试炼 id
    private int _curBossId;
    /// <summary>
    /// Overwritten by each server message; CanStartAdvanceTrial refuses at zero or below.
    /// </summary>
    private int _leftFightTimes;
    private int _boughtTimes; // 今天已购买的次数
    /// <summary>
    /// False until the first server message after login, and decides whether that message raises
    /// init or update events.
    /// </summary>
    private bool _isInfoInited;
    /// <summary>
    /// Ids of won trials, replaced wholesale by each server message; the unlock, pass and
    /// next-level checks all read it.
    /// </summary>
    private List<int> _passedIds = new List<int>();
    private Dictionary<int, AdvanceTrialRankInfo> _rankInfos = new Dictionary<int, AdvanceTrialRankInfo>(); // boss id -> 进度最高的玩家

    public event Callback<int> FightCharacterChangedEvent; // 新的出战角色 id
    public event Callback LeftFightTimesChangedEvent;
    public event Callback InitAdvanceTrialInfoEvent;
    public event Callback<int> UpdateAdvanceTrialInfoEvent; // 新胜过的试炼 id
    public event Callback InitAdvanceTrialRankInfoEvent;
    public event Callback<int> UpdateAdvanceTrialRankInfoEvent; // 排行变化的试炼 id

    public static AdvanceTrialSetting GetAdvanceTrialSetting()
    {
        // Mode-wide settings live in the single config row with id 1.
        return Singleton<ConfigManager>.Instance.AdvanceTrialSetting.GetConfigById(1);
    }

    public static AdvanceTrialLevelConfig GetAdvanceTrialConfig(int advanceTrialId)
    {
        return Singleton<ConfigManager>.Instance.AdvanceTrialLevelConfig.GetConfigById(advanceTrialId);
    }

    public static AdvanceTrialBossConfig GetAdvanceTrialBossConfig(int bossId)
    {
        return Singleton<ConfigManager>.Instance.AdvanceTrialBossConfig.GetConfigById(bossId);
    }

    public static int GetBossIdByAdvanceTrialId(int advanceTrialId)
    {
        // Integer division drops the level part: 1203 / 100 = 12.
        return advanceTrialId / LEVELS_PER_BOSS;
    }

    public static int GetLevelIndexByAdvanceTrialId(int advanceTrialId)
    {
        // The remainder is the 1-based level: 1203 % 100 = 3.
        return advanceTrialId % LEVELS_PER_BOSS;
    }

    public static float GetRecommendFightAbility(int advanceTrialId)
    {
        return GetAdvanceTrialConfig(advanceTrialId).RecommendFightAbility;
    }

    /// <summary>boss 各层的星数之和</summary>
    public static int GetTotalStarCount(int bossId)
    {
        int count = 0;
        // Sums RewardStars over levels 1 to MaxLevel; for boss 12 with MaxLevel 3 it reads trials
        // 1201, 1202 and 1203.
        for (int level = 1; level <= GetAdvanceTrialBossConfig(bossId).MaxLevel; level++)
        {
            count += GetAdvanceTrialConfig(bossId * LEVELS_PER_BOSS + level).RewardStars;
        }
        return count;
    }

    public int CurAdvanceTrialId
    {
        get { return _curAdvanceTrialId; }
    }

    public int CurBossId
    {
        get { return _curBossId; }
    }

    /// <summary>
    /// 剩余挑战次数
    /// </summary>
    public int LeftFightTimes
    {
        get { return _leftFightTimes; }
    }

    /// <summary>今天还能购买的次数</summary>
    public int LeftBuyTimes
    {
        // The daily allowance minus purchases made so far; BuyAdvanceTrialTimes refuses once this
        // reaches zero or less.
        get { return GetAdvanceTrialSetting().BuyTimes - _boughtTimes; }
    }

    /// <summary>下次购买的魂石(第 n 次按 TicketPrice[n], 超出时按最后一个)</summary>
    public int BuyTimesCost
    {
        get
        {
            int[] prices = GetAdvanceTrialSetting().TicketPrice;
            // With prices {10, 20, 50} and 5 bought, the index is min(5, 2) = 2, so the cost is
            // 50; an empty table gives a cost of 0.
            return prices.Length == 0 ? 0 : prices[System.Math.Min(_boughtTimes, prices.Length - 1)];
        }
    }

    /// <summary>
    /// 出战的角色 id
    /// </summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            // Assigning the same value is ignored, so listeners only hear real changes.
            if (_fightingCharacter == value)
            {
                return;
            }
            _fightingCharacter = value;
            if (FightCharacterChangedEvent != null)
            {
                FightCharacterChangedEvent(_fightingCharacter);
            }
        }
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.AdvanceTrial; }
    }

    protected override int OpenLevel
    {
        // The unlock level comes from the settings row, which CanStartAdvanceTrial also checks
        // directly.
        get { return GetAdvanceTrialSetting().ActiveLevel; }
    }

    public override void Init()
    {
        base.Init();
        // Both subscriptions made here are removed in Unit.
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
        Singleton<UnityNetWork>.Instance.Protocol.OnResAdvanceTrialInfoMessage += OnResAdvanceTrialInfo;
    }

    public override void Unit()
    {
        base.Unit();
        // Each singleton is null-checked before unsubscribing from it.
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResAdvanceTrialInfoMessage -= OnResAdvanceTrialInfo;
        }
    }

    public override void OnLogout()
    {
        // Clearing _isInfoInited below makes the first server message after the next login raise
        // the init events again.
        _fightingCharacter = 0;
        _curAdvanceTrialId = 0;
        _curBossId = 0;
        _leftFightTimes = 0;
        _boughtTimes = 0;
        _isInfoInited = false;
        _passedIds.Clear();
        _rankInfos.Clear();
    }

    public bool IsBossUnLocked(int bossId)
    {
        int activeCondition = GetAdvanceTrialBossConfig(bossId).ActiveCondition;
        // An ActiveCondition of 0 means the boss is open from the start; otherwise that trial id
        // must be among the passed ids.
        return activeCondition == 0 || _passedIds.Contains(activeCondition);
    }

    public bool IsBossPassed(int bossId)
    {
        // A boss counts as passed only when its last level, bossId * 100 + MaxLevel, has been won.
        return _passedIds.Contains(bossId * LEVELS_PER_BOSS + GetAdvanceTrialBossConfig(bossId).MaxLevel);
    }

    /// <summary>boss 下一个要挑战的试炼(全部胜过时为最后一层)</summary>
    public int GetNewestAdvanceTrialId(int bossId)
    {
        int maxLevel = GetAdvanceTrialBossConfig(bossId).MaxLevel;
        int level = 1;
        // Walks up from level 1 past won levels; with MaxLevel 5 and levels 1 and 2 won it stops
        // at 3. The level < maxLevel bound keeps it on the last level once all are won.
        while (level < maxLevel && _passedIds.Contains(bossId * LEVELS_PER_BOSS + level))
        {
            level++;
        }
        return bossId * LEVELS_PER_BOSS + level;
    }

    public int GetRewardedStarCount(int bossId)
    {
        int count = 0;
        for (int i = 0; i < _passedIds.Count; i++)
        {
            // Stars are counted only from won trials whose id decodes to this boss.
            if (GetBossIdByAdvanceTrialId(_passedIds[i]) == bossId)
            {
                count += GetAdvanceTrialConfig(_passedIds[i]).RewardStars;
            }
        }
        return count;
    }

    public AdvanceTrialRankInfo GetRankInfo(int bossId)
    {
        AdvanceTrialRankInfo info;
        // Leaves info null when the server has sent no ranking for this boss.
        _rankInfos.TryGetValue(bossId, out info);
        return info;
    }

    /// <summary>选中开启且未通过的 boss, 准备挑战它的下一层</summary>
    public bool SelectBoss(int bossId)
    {
        // Refuses unknown, locked or finished bosses and leaves the current selection untouched.
        if (GetAdvanceTrialBossConfig(bossId) == null || !IsBossUnLocked(bossId) || IsBossPassed(bossId))
        {
            return false;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        _curBossId = bossId;
        // The selection always targets the lowest level not yet won.
        _curAdvanceTrialId = GetNewestAdvanceTrialId(bossId);
        // Falls back to the mission's fighting character when none was set for this mode.
        int charId = _fightingCharacter != 0 ? _fightingCharacter : gameMgr.Mission.FightingCharacter;
        // Sets up battle preparation for this mode against the opponent named in the boss config;
        // StartAdvanceTrial later reads the self fighter from it.
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.AdvanceTrial, charId, GetAdvanceTrialBossConfig(bossId).Opponent, null);
        return true;
    }

    public StartAdvanceTrialResult CanStartAdvanceTrial()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The checks run in a fixed order and the first failure is returned, so a player who is in
        // battle with no attempts left gets InAdvanceTrialIgnored, not NoTimes.
        if (gameMgr.MainPlayer.PlayerInfo.PlayerLevel < GetAdvanceTrialSetting().ActiveLevel)
        {
            return StartAdvanceTrialResult.SystemLocked;
        }
        if (gameMgr.Battle.IsInBattle)
        {
            return StartAdvanceTrialResult.InAdvanceTrialIgnored;
        }
        if (_leftFightTimes <= 0)
        {
            return StartAdvanceTrialResult.NoTimes;
        }
        if (_curBossId == 0 || GetAdvanceTrialBossConfig(_curBossId) == null)
        {
            return StartAdvanceTrialResult.InvalidBoss;
        }
        if (!IsBossUnLocked(_curBossId))
        {
            return StartAdvanceTrialResult.BossLocked;
        }
        if (IsBossPassed(_curBossId))
        {
            return StartAdvanceTrialResult.BossPassed;
        }
        return StartAdvanceTrialResult.Success;
    }

    /// <summary>以战斗准备中的己方武将挑战选中的试炼</summary>
    public void StartAdvanceTrial()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Uses the scene of the selected trial and the fighter chosen in battle preparation, so
        // SelectBoss must have run first.
        gameMgr.Battle.StartBattle(BattleSystemType.AdvanceTrial, GetAdvanceTrialConfig(_curAdvanceTrialId).Scene, gameMgr.BattlePrepareMgr.SelfFighterId, 0f, null, 1);
    }

    public BuyAdvanceTrialTimesResult BuyAdvanceTrialTimes()
    {
        if (LeftBuyTimes <= 0)
        {
            // Only local checks happen here; the counts are not changed by this method and change
            // only in OnResAdvanceTrialInfo.
            return BuyAdvanceTrialTimesResult.NoBuyTimes;
        }
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < BuyTimesCost)
        {
            return BuyAdvanceTrialTimesResult.NotEnoughSoul;
        }
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqBuyAdvanceTrialTimesMessage(), false);
        return BuyAdvanceTrialTimesResult.Success;
    }

    // 挑战结束: 服务器用掉一次次数, 胜利时记下并发放奖励
    private void OnBattleFinished(bool isSuccess)
    {
        // Battle finish fires for every mode, so other modes are filtered out here.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.AdvanceTrial)
        {
            return;
        }
        ReqAdvanceTrialFinishMessage req = new ReqAdvanceTrialFinishMessage();
        req.AdvanceTrialId = _curAdvanceTrialId;
        // The result is sent as an int: 1 for a win, 0 for a loss.
        req.IsSuccess = isSuccess ? 1 : 0;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    private void OnResAdvanceTrialInfo(Message msg)
    {
        ResAdvanceTrialInfoMessage message = (ResAdvanceTrialInfoMessage)msg;
        // New wins are computed against the old list before it is replaced below, so only ids
        // absent from the previous state raise update events.
        List<int> newPassed = message.GetPassedIds().FindAll(delegate (int id) { return !_passedIds.Contains(id); });
        List<int> rankChanged = new List<int>();
        foreach (AdvanceTrialRankInfo rank in message.GetRankInfos())
        {
            AdvanceTrialRankInfo old = GetRankInfo(GetBossIdByAdvanceTrialId(rank.AdvanceTrialId));
            // A ranking counts as changed when the boss had none, or when its trial id or player
            // name differs; it is then stored per boss, replacing the old entry.
            if (old == null || old.AdvanceTrialId != rank.AdvanceTrialId || old.PlayerName != rank.PlayerName)
            {
                rankChanged.Add(rank.AdvanceTrialId);
            }
            _rankInfos[GetBossIdByAdvanceTrialId(rank.AdvanceTrialId)] = rank;
        }
        // The whole list is replaced, so an id missing from the message is also dropped locally.
        _passedIds = message.GetPassedIds();
        _boughtTimes = message.BoughtTimes;
        // Compared before overwriting, so the times event fires only on a real change, on the
        // first message and on later ones alike.
        bool timesChanged = _leftFightTimes != message.LeftFightTimes;
        _leftFightTimes = message.LeftFightTimes;

        // The first message after login raises only the two init events, with no per-id updates,
        // even though every passed id looks new.
        if (!_isInfoInited)
        {
            _isInfoInited = true;
            if (InitAdvanceTrialInfoEvent != null)
            {
                InitAdvanceTrialInfoEvent();
            }
            if (InitAdvanceTrialRankInfoEvent != null)
            {
                InitAdvanceTrialRankInfoEvent();
            }
        }
        else
        {
            for (int i = 0; i < newPassed.Count; i++)
            {
                if (UpdateAdvanceTrialInfoEvent != null)
                {
                    UpdateAdvanceTrialInfoEvent(newPassed[i]);
                }
            }
            for (int i = 0; i < rankChanged.Count; i++)
            {
                if (UpdateAdvanceTrialRankInfoEvent != null)
                {
                    UpdateAdvanceTrialRankInfoEvent(rankChanged[i]);
                }
            }
        }
        if (timesChanged && LeftFightTimesChangedEvent != null)
        {
            LeftFightTimesChangedEvent();
        }
    }
}
