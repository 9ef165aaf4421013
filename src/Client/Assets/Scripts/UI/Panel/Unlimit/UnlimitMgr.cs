/*
 * Keeps the client's state for the infinite-challenge mode. Server info for each challenge is
 * stored by id, and one challenge is current. A fight, a single mop and a fast mop each end by
 * sending a ReqUnlimitFinishMessage. The kind of request is remembered in _pendingType, so the
 * next ResUnlimitInfoMessage reply can be matched to it, its rewards stored in the right list and
 * the matching finished event raised. Init subscribes to battle-end, VIP-change and reply events,
 * Unit removes them, and OnLogout clears the cached state.
 */
using System.Collections.Generic;

/// <summary>
/// 无限挑战(BattleSystemType.Unlimit)
/// 出战的角色(FightingCharacter)改变时发出 FightCharacterChangedEvent; 登出时清空
/// 每个挑战(UnlimitFightConfig, 其 Id 即战斗关卡 LevelResourceConfig 的 id)每天有 FreeTime 次免费, 之后每次用一个 NeedItem。
/// 对手为 Opponent[BossType]: 0 为普通 boss, 胜过后可以扫荡; 每次战斗或扫荡幸运值增加, 满了出现特殊 boss(不能扫荡),
/// 胜过它得到它的魂魄(特殊奖励)。快速扫荡(VIP 特权 FastMopUnlimitFight)连续扫荡直到次数和道具用完或出现特殊 boss。
/// 服务器记下各挑战的状态(UnlimitFightBaseInfo)并发放奖励, 每日重置时免费次数恢复、幸运值清零。
/// </summary>
public class UnlimitMgr : LevelUnlockSystem
{
    public const int LUCKY_FULL_TIMES = 10; // 幸运值满所需的战斗(扫荡)次数
    /// <summary>
    /// Upper bound of the lucky value; GetLuckyValue caps at it, so each fight or mop adds 10000 /
    /// 10 = 1000.
    /// </summary>
    public const int LUCKY_FULL_VALUE = 10000;

    /// <summary>
    /// All global settings come from the single row with id 1 of the UnlimitFightSetting table.
    /// </summary>
    public static UnlimitFightSetting GetUnlimitFightSetting()
    {
        return Singleton<ConfigManager>.Instance.UnlimitFightSetting.GetConfigById(1);
    }

    public static UnlimitFightConfig GetUnlimitFightConfig(int id)
    {
        return Singleton<ConfigManager>.Instance.UnlimitFightConfig.GetConfigById(id);
    }

    /// <summary>幸运值(满为 10000)</summary>
    public static int GetLuckyValue(int id, int fightTimes)
    {
        // Multiplies before dividing so integer math loses nothing: 3 fights give 3 * 10000 / 10 =
        // 3000, and 12 fights give 12000, which is clamped to 10000.
        return System.Math.Min(LUCKY_FULL_VALUE, fightTimes * LUCKY_FULL_VALUE / LUCKY_FULL_TIMES);
    }

    /// <summary>
    /// A value of 0 means no character was picked here, and PrepareUnlimit then falls back to the
    /// mission's fighting character.
    /// </summary>
    private int _fightingCharacter;
    /// <summary>
    /// Id of the challenge that the Can*, Start and Mop calls act on; it stays 0 until
    /// PrepareUnlimit or the first server reply sets it.
    /// </summary>
    private int _curUnlimitId;
    /// <summary>
    /// Replies overwrite entries by id and never remove them, so an id missing from a reply keeps
    /// its old info until logout.
    /// </summary>
    private Dictionary<int, UnlimitFightBaseInfo> _unlimitInfos = new Dictionary<int, UnlimitFightBaseInfo>();
    /// <summary>
    /// Seconds until the lucky values reset, copied from every reply.
    /// </summary>
    private int _luckyLeftClearTime;
    private int _pendingType = -1; // 等服务器回复的请求: 0 战斗, 1 扫荡, 2 快速扫荡
    /// <summary>
    /// The outcome sent with the last finish request; it is reported in UnlimitFinishedEvent and
    /// checked by GetSpecialReward.
    /// </summary>
    private bool _isSuccess;
    /// <summary>
    /// Boss type captured when the battle starts, because the reply after the battle replaces
    /// CurUnlimitInfo before rewards are looked up.
    /// </summary>
    private int _battleBossType;
    /// <summary>
    /// Rewards of the last fight, as sent by the server.
    /// </summary>
    private List<ItemInfo> _rewardList = new List<ItemInfo>();
    /// <summary>
    /// Rewards of the last mop or fast mop, converted to RewardItem.
    /// </summary>
    private List<RewardItem> _mopRewardList = new List<RewardItem>();

    public event Callback<int> FightCharacterChangedEvent; // 新的出战角色 id
    public event Callback<bool> UnlimitFinishedEvent; // 无限挑战战斗结束(服务器记下之后)，是否胜利
    public event Callback InitializeEvent; // 每日重置
    public event Callback<int> UpdateSingleInfoEvent; // 战斗或扫荡后挑战的状态变化, 挑战 id
    public event Callback MopFinishedEvent;
    public event Callback FastMopFinishedEvent;
    public event Callback FastMopEnabledChangedEvent;
    public event Callback ResetClearLuckyTimeEvent;

    /// <summary>
    /// 出战的角色 id
    /// </summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            // Setting the same id is ignored, so listeners only hear real changes.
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

    public UnlimitFightBaseInfo CurUnlimitInfo
    {
        get
        {
            // Returns null when the current id has no info yet, for example id 0 before any reply;
            // CanMop and StartUnlimit assume it is non-null.
            UnlimitFightBaseInfo info;
            _unlimitInfos.TryGetValue(_curUnlimitId, out info);
            return info;
        }
    }

    public bool IsSpecialBoss
    {
        // Boss type 0 is the normal boss; any positive type indexes a special boss in the config's
        // Opponent array.
        get { return CurUnlimitInfo != null && CurUnlimitInfo.BossType > 0; }
    }

    public bool IsFastMopEnabled
    {
        get { return Singleton<GameManager>.Instance.VipMgr.GetVipInfo(PrivilegeID.FastMopUnlimitFight).IsFunctionOpen(); }
    }

    /// <summary>到幸运值清零的秒数</summary>
    public int LuckyLeftClearTime
    {
        get { return _luckyLeftClearTime; }
    }

    /// <summary>上一次战斗胜利的奖励</summary>
    public List<ItemInfo> RewardList
    {
        get { return _rewardList; }
    }

    public List<RewardItem> MopRewardList
    {
        get { return _mopRewardList; }
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.Unlimit; }
    }

    protected override int OpenLevel
    {
        // The unlock level is read from the same settings row that CanStartUnlimit checks against.
        get { return GetUnlimitFightSetting().NeedPlayerLevel; }
    }

    public override void Init()
    {
        base.Init();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Battle.OnBattleFinishedEvent += OnBattleFinished;
        gameMgr.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        Singleton<UnityNetWork>.Instance.Protocol.OnResUnlimitInfoMessage += OnResUnlimitInfo;
    }

    public override void Unit()
    {
        base.Unit();
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Each singleton is null-checked before unsubscribing, because it may already be gone
        // during shutdown.
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
            gameMgr.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
        }
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResUnlimitInfoMessage -= OnResUnlimitInfo;
        }
    }

    public override void OnLogout()
    {
        // Writes the field directly instead of through FightingCharacter, so
        // FightCharacterChangedEvent is not raised on logout.
        _fightingCharacter = 0;
        _curUnlimitId = 0;
        // Clearing the dictionary makes CurUnlimitInfo null until the next reply arrives.
        _unlimitInfos.Clear();
        // Set to -1 so a reply that arrives after re-login is treated as initialization, not as
        // the answer to a request made before logout.
        _pendingType = -1;
        _rewardList.Clear();
        _mopRewardList.Clear();
    }

    private void OnVipPrivilegeChange()
    {
        // Every VIP privilege change is forwarded; listeners re-read IsFastMopEnabled.
        if (FastMopEnabledChangedEvent != null)
        {
            FastMopEnabledChangedEvent();
        }
    }

    /// <summary>选中挑战 id, 准备与它当前的 boss 战斗</summary>
    public void PrepareUnlimit(int id)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        _curUnlimitId = id;
        UnlimitFightBaseInfo info = CurUnlimitInfo;
        // Without server info, the normal boss (type 0) is assumed.
        int bossType = info != null ? info.BossType : 0;
        // Opponent is indexed by boss type, so the config needs an entry for every type the server
        // can send.
        int bossId = GetUnlimitFightConfig(id).Opponent[bossType].charId;
        int charId = _fightingCharacter != 0 ? _fightingCharacter : gameMgr.Mission.FightingCharacter;
        // The last argument is bossType > 0, which is true exactly when IsSpecialBoss would be.
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.Unlimit, charId, bossId, 0, 0, 0f, 0, null, bossType > 0);
    }

    // 有免费次数或消耗的道具
    private bool CanAfford()
    {
        UnlimitFightBaseInfo info = CurUnlimitInfo;
        // Requires a non-null CurUnlimitInfo. One free attempt is enough, or one NeedItem: 0 free
        // attempts and 2 items gives true.
        return info.FreeTimesLeft > 0 || Singleton<GameManager>.Instance.ItemMgr.GetItemCount(GetUnlimitFightConfig(info.Id).NeedItem) > 0;
    }

    public StartUnlimitResult CanStartUnlimit()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // A battle already in progress blocks starting, and this is checked before the challenge
        // itself is validated.
        if (gameMgr.Battle.IsInBattle)
        {
            return StartUnlimitResult.InUnlimitIgnored;
        }
        // Missing server info and a player below the settings level both count as invalid.
        if (CurUnlimitInfo == null || gameMgr.MainPlayer.PlayerInfo.PlayerLevel < GetUnlimitFightSetting().NeedPlayerLevel)
        {
            return StartUnlimitResult.InvalidUnlimit;
        }
        if (!CanAfford())
        {
            return StartUnlimitResult.CostItemNotEnougn;
        }
        return StartUnlimitResult.Success;
    }

    /// <summary>以战斗准备中的己方武将挑战准备好的 boss</summary>
    public void StartUnlimit()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The boss type is captured at start, because the reply after the battle replaces
        // CurUnlimitInfo.
        _battleBossType = CurUnlimitInfo.BossType;
        // Fights with the fighter that BattlePrepareMgr holds, so PrepareUnlimit should have run
        // for this challenge.
        gameMgr.Battle.StartBattle(BattleSystemType.Unlimit, _curUnlimitId, gameMgr.BattlePrepareMgr.SelfFighterId, 0f, null, 1);
    }

    private MopUnlimitResult CanMop()
    {
        // Pass 0 means the boss was never beaten. This is checked before the special-boss and cost
        // checks.
        if (CurUnlimitInfo.Pass == 0)
        {
            return MopUnlimitResult.NeverWinBoss;
        }
        if (IsSpecialBoss)
        {
            return MopUnlimitResult.SpecialBoss;
        }
        if (!CanAfford())
        {
            return MopUnlimitResult.CostItemNotEnougn;
        }
        return MopUnlimitResult.Success;
    }

    /// <summary>扫荡胜过的普通 boss 一次, 结果由 MopFinishedEvent 发出</summary>
    public MopUnlimitResult MopUnlimit()
    {
        MopUnlimitResult result = CanMop();
        if (result == MopUnlimitResult.Success)
        {
            // A mop is reported to the server as a won finish with MopType 1, and no battle runs.
            SendFinish(true, 1);
        }
        return result;
    }

    public MopUnlimitResult CanFastMopUnlimit()
    {
        // The VIP privilege is checked first; after it, the same rules as a single mop apply.
        if (!IsFastMopEnabled)
        {
            return MopUnlimitResult.VipNotEnough;
        }
        return CanMop();
    }

    /// <summary>连续扫荡, 结果由 FastMopFinishedEvent 发出</summary>
    public void FastMopUnlimit()
    {
        // Sends MopType 2 without checks of its own, so call CanFastMopUnlimit first.
        SendFinish(true, 2);
    }

    public ItemInfo GetSpecialReward()
    {
        // Only a won fight against a special boss yields its pieces; a lost fight or a normal boss
        // returns null.
        if (!_isSuccess || _battleBossType == 0)
        {
            return null;
        }
        int bossId = GetUnlimitFightConfig(_curUnlimitId).Opponent[_battleBossType].charId;
        int piecesId = Singleton<ConfigManager>.Instance.Character.GetConfigById(bossId).PiecesId;
        // Returns the first reward whose id is the boss character's PiecesId, or null when the
        // server sent none.
        return _rewardList.Find(delegate (ItemInfo item) { return item.ItemId == piecesId; });
    }

    private void SendFinish(bool isSuccess, int type)
    {
        // The request kind is recorded before sending, so that OnResUnlimitInfo can route the
        // reply.
        _pendingType = type;
        _isSuccess = isSuccess;
        ReqUnlimitFinishMessage req = new ReqUnlimitFinishMessage();
        req.UnlimitId = _curUnlimitId;
        req.IsSuccess = isSuccess ? 1 : 0;
        req.MopType = type;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    // 战斗结束: 服务器用掉一次次数, 胜利时发放奖励
    private void OnBattleFinished(bool isSuccess)
    {
        // Battle-end events from other modes are ignored.
        if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType != BattleSystemType.Unlimit)
        {
            return;
        }
        // Type 0 is a real fight, and its win or loss is what the server records.
        SendFinish(isSuccess, 0);
    }

    private void OnResUnlimitInfo(Message msg)
    {
        ResUnlimitInfoMessage message = (ResUnlimitInfoMessage)msg;
        foreach (UnlimitFightBaseInfo info in message.GetUnlimitInfos())
        {
            _unlimitInfos[info.Id] = info;
        }
        // When no challenge is current, the first listed one is selected, so CurUnlimitInfo is
        // usable without PrepareUnlimit.
        if (_curUnlimitId == 0 && message.GetUnlimitInfos().Count > 0)
        {
            _curUnlimitId = message.GetUnlimitInfos()[0].Id;
        }
        // Every reply, whether requested or not, refreshes the lucky countdown and raises
        // ResetClearLuckyTimeEvent.
        _luckyLeftClearTime = message.LuckyLeftClearTime;
        if (ResetClearLuckyTimeEvent != null)
        {
            ResetClearLuckyTimeEvent();
        }

        int type = _pendingType;
        // A negative MopType from the server, or no pending request, means this reply answers no
        // finish request. Only InitializeEvent is raised, and _pendingType is left as it was.
        if (message.MopType < 0 || type < 0)
        {
            if (InitializeEvent != null)
            {
                InitializeEvent();
            }
            return;
        }
        // Cleared before the events run, so a handler that sends a new request keeps its own
        // pending type.
        _pendingType = -1;
        if (type == 0)
        {
            // Replaces the list reference itself, so callers should re-read RewardList instead of
            // keeping the old list.
            _rewardList = message.GetRewards();
        }
        else
        {
            // Mop and fast-mop rewards are copied into a fresh list, keeping each item's id and
            // count.
            _mopRewardList = new List<RewardItem>();
            foreach (ItemInfo item in message.GetRewards())
            {
                RewardItem reward = new RewardItem();
                reward.itemId = item.ItemId;
                reward.itemCount = item.ItemCount;
                _mopRewardList.Add(reward);
            }
        }
        // UpdateSingleInfoEvent fires for every answered request, before the kind-specific event.
        if (UpdateSingleInfoEvent != null)
        {
            UpdateSingleInfoEvent(_curUnlimitId);
        }
        // Exactly one finished event is raised, chosen by the pending type: 0 for a fight, 1 for a
        // mop, 2 for a fast mop.
        if (type == 0 && UnlimitFinishedEvent != null)
        {
            UnlimitFinishedEvent(_isSuccess);
        }
        else if (type == 1 && MopFinishedEvent != null)
        {
            MopFinishedEvent();
        }
        else if (type == 2 && FastMopFinishedEvent != null)
        {
            FastMopFinishedEvent();
        }
    }
}
