/*
 * Keeps the gang lucky-bag state the server sends and checks give, receive and health-claim
 * requests locally before sending them. GangManager passes each full ResGangBagListMessage to
 * OnGangBagList, which replaces every list and starts a one-second timer the first time any bag is
 * present. Each Tick counts down the remaining time of both bag lists, drops expired bags with one
 * removal event per bag, then raises the tick event. Request methods return a local result and
 * send only on success. OnLogout cancels the timer and empties everything.
 */
using System.Collections.Generic;

/// <summary>
/// 帮派福袋：帮派中别人发的福袋(可领)、自己发的福袋(领完后可领桃子)、今天各类型还能发的次数，登出时清空。
/// 服务器在帮派每次改变时把整个福袋列表(ResGangBagListMessage)发给在线的成员，由 GangManager 收到后交给这里；
/// 福袋的剩余时间每秒减一(OnGangBagTickEvent)，到时从列表移除。发、领的错误在 ErrorMgr(SystemType.GangBag)。
/// </summary>
public class GangBagMgr
{
    private List<GangBagTimeInfo> _othersGangBagInfoList = new List<GangBagTimeInfo>();
    private List<GangBagTimeInfo> _selfGangBagInfoList = new List<GangBagTimeInfo>();
    private List<GangBagGiveInfo> _giveInfoList = new List<GangBagGiveInfo>();
    private List<long> _receivedBagList = new List<long>(); // 自己领过的福袋
    private List<long> _healthBagList = new List<long>();   // 可领桃子的自己的福袋
    private Dictionary<long, GangBagGetInfo> _getInfos = new Dictionary<long, GangBagGetInfo>();
    private int _activityDiscountNum = 10000; // 活动折扣(万分比)，没有折扣活动时为 10000
    private TimerEvent _timerEvent;

    public event Callback OnAllGangBagInfoChangedEvent;                                   // 福袋列表整体改变
    public event Callback<GangBagTag, GangBagInfoChangeType, long> OnSingleGangBagInfoChangedEvent; // 一个福袋改变(到时移除)
    public event Callback OnGangBagTickEvent;                                             // 每秒：剩余时间减少
    public event Callback<long> OnGetGangBagGetInfoEvent;                                 // 福袋的领取详情到达(福袋 id)
    public event Callback OnGangBagDiscountChangeEvent;                                   // 发福袋的折扣改变
    public event Callback OnCanSendGangBagChanged;                                        // 今天还能发的次数改变

    public List<GangBagTimeInfo> OthersGangBagInfoList { get { return _othersGangBagInfoList; } }
    public List<GangBagTimeInfo> SelfGangBagInfoList { get { return _selfGangBagInfoList; } }

    public int ActivityDiscountNum { get { return _activityDiscountNum; } }

    /// <summary>发福袋的灵魂花费的倍数</summary>
    public float DiscountNum { get { return _activityDiscountNum / 10000f; } }

    /// <summary>VIP 等级够发这种福袋</summary>
    public static bool CheckGangBagVipLv(int bagType)
    {
        // Compares against the bag type's required VIP level; a type missing from GangBagConfig
        // needs level 0, so it passes.
        return Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.VipLevel >= GetGangBagVipLv(bagType);
    }

    public static int GetGangBagVipLv(int bagType)
    {
        GangBagConfig config = Singleton<ConfigManager>.Instance.GangBagConfig.GetConfigById(bagType);
        return config == null ? 0 : config.VipLevel;
    }

    public GangBagGiveInfo GetGangBagGiveInfo(int bagType)
    {
        // Returns the first give entry of that type, or null when the server sent none;
        // RequestGiveGangBag treats null as no gives left.
        return _giveInfoList.Find(info => info.Type == bagType);
    }

    public GangBagTimeInfo GetGangBagTimeInfo(long bagId, GangBagTag tag)
    {
        // Any tag other than OthersGangBag searches the player's own bags.
        List<GangBagTimeInfo> list = tag == GangBagTag.OthersGangBag ? _othersGangBagInfoList : _selfGangBagInfoList;
        return list.Find(info => info.BagId == bagId);
    }

    public GangBagGetInfo FindGangBagGetInfoById(long bagId)
    {
        GangBagGetInfo info;
        _getInfos.TryGetValue(bagId, out info);
        return info;
    }

    /// <summary>发福袋：今天这种还能发、灵魂够时发给服务器</summary>
    public GangBagGiveBagResult RequestGiveGangBag(int bagType)
    {
        GangBagGiveInfo giveInfo = GetGangBagGiveInfo(bagType);
        // Checked before the soul cost, so a type with no gives left reports AlreadySendBagType
        // even when soul is also short.
        if (giveInfo == null || giveInfo.LastNum <= 0)
        {
            return GangBagGiveBagResult.AlreadySendBagType;
        }
        GangBagConfig config = Singleton<ConfigManager>.Instance.GangBagConfig.GetConfigById(bagType);
        // The cost is the configured soul times the discount, rounded with MathUtil.RoundToInt:
        // SoulCost 150 at discount 8000 needs 120 soul, so 119 fails and 120 passes.
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < MathUtil.RoundToInt(config.SoulCost * DiscountNum))
        {
            return GangBagGiveBagResult.NotEnoughSoul;
        }
        ReqGangGiveBagMessage req = new ReqGangGiveBagMessage();
        req.Type = bagType;
        // No local state changes here; give counts are only replaced by OnGangBagList.
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return GangBagGiveBagResult.Success;
    }

    /// <summary>别人的福袋能否领：每个福袋领一次，领完、到时的不能领</summary>
    public GangBagGetBagResult IsCanReceiveGangBag(long bagId)
    {
        // The checks run in this order, and the first failing one is the result reported: missing
        // from others' bags, already received, all copies taken, then time used up.
        GangBagTimeInfo info = GetGangBagTimeInfo(bagId, GangBagTag.OthersGangBag);
        if (info == null)
        {
            return GangBagGetBagResult.GangBagNotExist;
        }
        if (_receivedBagList.Contains(bagId))
        {
            return GangBagGetBagResult.AlreadyGetGangBag;
        }
        GangBagConfig config = Singleton<ConfigManager>.Instance.GangBagConfig.GetConfigById(info.BagInfo.Type);
        // A bag whose type has no config row is reported as having no copies left.
        if (config == null || info.BagInfo.ReceivedCopy >= config.BagCopy)
        {
            return GangBagGetBagResult.NoGangBagCopy;
        }
        // Tick removes bags once their time reaches zero, so this mainly catches a bag delivered
        // with no time left before the next tick.
        if (info.BagRemainTime <= 0)
        {
            return GangBagGetBagResult.NoTimeLeft;
        }
        return GangBagGetBagResult.CanReceive;
    }

    public GangBagGetBagResult RequestReceiveGangBag(long bagId)
    {
        // Uses the same checks as IsCanReceiveGangBag and sends only when they pass; otherwise the
        // caller gets the local failure reason.
        GangBagGetBagResult result = IsCanReceiveGangBag(bagId);
        if (result != GangBagGetBagResult.CanReceive)
        {
            return result;
        }
        ReqGangReceiveBagMessage req = new ReqGangReceiveBagMessage();
        req.BagId = bagId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return GangBagGetBagResult.Success;
    }

    /// <summary>自己的福袋领完后可领一次桃子</summary>
    public GangBagGetHealthResult IsCanReceiveHealth(long bagId)
    {
        GangBagTimeInfo info = GetGangBagTimeInfo(bagId, GangBagTag.SelfGangBag);
        if (info == null)
        {
            return GangBagGetHealthResult.GangBagNotExist;
        }
        // Only bags the server listed as health bags qualify; being one of the player's own bags
        // is not enough.
        if (!_healthBagList.Contains(bagId))
        {
            return GangBagGetHealthResult.NoHealthCanGet;
        }
        if (info.BagRemainTime <= 0)
        {
            return GangBagGetHealthResult.NoTimeLeft;
        }
        return GangBagGetHealthResult.CanGetHealth;
    }

    public GangBagGetHealthResult RequestReceiveGangBagHealth(long bagId)
    {
        // Sends only on CanGetHealth; any other check result is returned unchanged.
        GangBagGetHealthResult result = IsCanReceiveHealth(bagId);
        if (result != GangBagGetHealthResult.CanGetHealth)
        {
            return result;
        }
        ReqGangBagHealthMessage req = new ReqGangBagHealthMessage();
        req.BagId = bagId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return GangBagGetHealthResult.Success;
    }

    /// <summary>向服务器要福袋的领取详情，到达时发出 OnGetGangBagGetInfoEvent</summary>
    public void RequestGangBagGetInfo(long bagId)
    {
        ReqGangBagGetInfoMessage req = new ReqGangBagGetInfoMessage();
        req.BagId = bagId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    public void OnGangBagList(ResGangBagListMessage msg)
    {
        _othersGangBagInfoList = msg.GetOthersBags();
        _selfGangBagInfoList = msg.GetSelfBags();
        _giveInfoList = msg.GetGiveInfos();
        _receivedBagList = msg.GetReceivedBags();
        _healthBagList = msg.GetHealthBags();
        // The timer is created once, and only when some bag exists. After that it runs every
        // second until OnLogout, even if later lists are empty.
        if (_timerEvent == null && (_othersGangBagInfoList.Count > 0 || _selfGangBagInfoList.Count > 0))
        {
            _timerEvent = Singleton<TimerEventMgr>.Instance.Add(1, Tick, 0, 1, TimeType.Unscaled);
        }
        // Whole-list listeners are told first, then give-count listeners, on every list even if
        // nothing changed.
        if (OnAllGangBagInfoChangedEvent != null)
        {
            OnAllGangBagInfoChangedEvent();
        }
        if (OnCanSendGangBagChanged != null)
        {
            OnCanSendGangBagChanged();
        }
    }

    public void OnGangBagGetInfo(GangBagGetInfo info)
    {
        // Keyed by bag id, so a later reply for the same bag overwrites the earlier details.
        _getInfos[info.BagId] = info;
        if (OnGetGangBagGetInfoEvent != null)
        {
            OnGetGangBagGetInfoEvent(info.BagId);
        }
    }

    private void Tick()
    {
        TickList(_othersGangBagInfoList, GangBagTag.OthersGangBag);
        TickList(_selfGangBagInfoList, GangBagTag.SelfGangBag);
        if (OnGangBagTickEvent != null)
        {
            OnGangBagTickEvent();
        }
    }

    private void TickList(List<GangBagTimeInfo> list, GangBagTag tag)
    {
        // Walks backward so RemoveAt does not shift entries that are still to be visited.
        for (int i = list.Count - 1; i >= 0; i--)
        {
            GangBagTimeInfo info = list[i];
            // Decrements before testing: a bag with 1 second left reaches 0 and is removed in this
            // same tick, with a Remove event carrying its id.
            info.BagRemainTime--;
            if (info.BagRemainTime > 0)
            {
                continue;
            }
            list.RemoveAt(i);
            if (OnSingleGangBagInfoChangedEvent != null)
            {
                OnSingleGangBagInfoChangedEvent(tag, GangBagInfoChangeType.Remove, info.BagId);
            }
        }
    }

    public void OnLogout()
    {
        // Cancelling and nulling the timer lets the next non-empty bag list start a fresh one.
        if (_timerEvent != null)
        {
            _timerEvent.Cancel();
            _timerEvent = null;
        }
        // New lists are assigned instead of cleared, matching how OnGangBagList replaces them;
        // _getInfos is the only collection cleared in place.
        _othersGangBagInfoList = new List<GangBagTimeInfo>();
        _selfGangBagInfoList = new List<GangBagTimeInfo>();
        _giveInfoList = new List<GangBagGiveInfo>();
        _receivedBagList = new List<long>();
        _healthBagList = new List<long>();
        _getInfos.Clear();
    }
}
