/*
 * Keeps the extended recharge activities the server sends, with one MainCampExtend per activity
 * type and, inside each, lists by sub group. It answers entrance, grouping and reward-state
 * queries in the same way CampMgr does for ordinary activities. A one-second unscaled timer counts
 * down each entry's LeftTime and raises TickEvent. A full list message rebuilds everything,
 * updates three entrance unlock states and reports removed types. A change message replaces one
 * entry, and reward results fill RewardItems and the soul pieces to display.
 */
using System.Collections.Generic;

/// <summary>
/// 特殊活动管理器 (充值福利、战力返利、投资返利、老服返利、限时充值等 CampVoExtend 活动)
/// 一类活动(CampTypeExtend)一个 MainCampExtend，按小类(subGroup)分组；领奖(ReqCampRewardExtendMessage)由服务器按已到账的充值判定。
/// </summary>
public class CampSpecialMgr : GameSystem
{
    /// <summary>
    /// Sorted by group after each rebuild, with at most one entry per activity type.
    /// </summary>
    private List<MainCampExtend> _mainCampList = new List<MainCampExtend>();
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();
    private List<SoulPieceInfo> _showCharacters = new List<SoulPieceInfo>();
    /// <summary>
    /// Created in Init, then cancelled and cleared in Destroy.
    /// </summary>
    private TimerEvent _tickTimer;

    /// <summary> 单个活动数据变化 </summary>
    public event Callback<CampVoExtend> SingleCampVoChangedEvent;

    /// <summary> 活动列表整体变化 </summary>
    public event Callback OnActivitiesChangeEvent;

    /// <summary> 某类活动被删除 </summary>
    public event Callback<CampTypeExtend> OnDeleteActivityEvent;

    /// <summary> 领到活动奖励(RewardItems, ShowCharacters) </summary>
    public event Callback OnActivityRewardItemsEvent;

    /// <summary> 领奖被服务器拒绝 </summary>
    public event Callback OnRewardFailEvent;

    /// <summary> 每秒：活动剩余时间减少 </summary>
    public event Callback TickEvent;

    public List<MainCampExtend> MainCampList { get { return _mainCampList; } }

    public List<ItemInfo> RewardItems { get { return _rewardItems; } }

    /// <summary> 奖励里要展示的角色(魂魄) </summary>
    public List<SoulPieceInfo> ShowCharacters { get { return _showCharacters; } }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResCampExtendListMessage += OnResCampExtendList;
        protocol.OnResCampExtendInfoChangeMessage += OnResCampExtendInfoChange;
        protocol.OnResCampRewardResultMessage += OnResCampRewardResult;
        protocol.OnResRewardResultMessage += OnResRewardResult;
        // Unscaled time keeps the countdown running at real-time speed whatever the game's time
        // scale.
        _tickTimer = Singleton<TimerEventMgr>.Instance.Add(1f, Tick, 0, 1f, TimeType.Unscaled);
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
            return;
        _mainCampList.Clear();
        _rewardItems.Clear();
        _showCharacters.Clear();
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = net.Protocol;
            protocol.OnResCampExtendListMessage -= OnResCampExtendList;
            protocol.OnResCampExtendInfoChangeMessage -= OnResCampExtendInfoChange;
            protocol.OnResCampRewardResultMessage -= OnResCampRewardResult;
            protocol.OnResRewardResultMessage -= OnResRewardResult;
        }
        if (_tickTimer != null)
        {
            _tickTimer.Cancel();
            _tickTimer = null;
        }
        _mainCampList.Clear();
    }

    /// <summary> 活动所属的入口：返利四类都在充值福利(返利计划)入口 </summary>
    public static bool IsTheCamp(MainCampExtend mainCamp, CampEntranceType entranceType)
    {
        // The four rebate types also match the rechargeWelfare entrance, so one type can match two
        // entrances. RechargeLimit and RechargeDaysGold share one entrance, and unlisted types
        // match none.
        switch (mainCamp.type)
        {
            case CampTypeExtend.rechargeWelfare:
                return entranceType == CampEntranceType.rechargeWelfare;
            case CampTypeExtend.zhanlifanli:
                return entranceType == CampEntranceType.zhanlifanli || entranceType == CampEntranceType.rechargeWelfare;
            case CampTypeExtend.touziFanli:
                return entranceType == CampEntranceType.touzifanli || entranceType == CampEntranceType.rechargeWelfare;
            case CampTypeExtend.laofufanli:
                return entranceType == CampEntranceType.laofufanli || entranceType == CampEntranceType.rechargeWelfare;
            case CampTypeExtend.LimitCharge:
                return entranceType == CampEntranceType.LimitCharge;
            case CampTypeExtend.RechargeLimit:
            case CampTypeExtend.RechargeDaysGold:
                return entranceType == CampEntranceType.RechargeLimit;
            case CampTypeExtend.newCountinue:
                return entranceType == CampEntranceType.newCountinue;
            case CampTypeExtend.newRechargeDay:
                return entranceType == CampEntranceType.newContinueChargeDay;
            default:
                return false;
        }
    }

    /// <summary> 领奖后会超出上限的物品，没有则为 null </summary>
    public static ItemInfo GetFullItemAfterReward(List<CampBaseReward> rewardList)
    {
        // Uses the same item-cap check as CampMgr.
        return CampMgr.GetFullItemAfterReward(rewardList);
    }

    public MainCampExtend GetMainCampByType(CampTypeExtend type)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            var mainCamp = _mainCampList[i];
            if (mainCamp.type == type)
            {
                return mainCamp;
            }
        }
        return null;
    }

    public MainCampExtend GetMainCampByGroup(int mainGroup)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            if (_mainCampList[i].group == mainGroup)
                return _mainCampList[i];
        }
        return null;
    }

    public MainCampExtend FindMainCampByEntranceType(CampEntranceType entranceType)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            if (IsTheCamp(_mainCampList[i], entranceType))
                return _mainCampList[i];
        }
        return null;
    }

    /// <summary> 入口下第一类活动：小类 -> 活动；没有则为 null </summary>
    public Dictionary<int, List<CampVoExtend>> GetInfoDicByEntranceType(CampEntranceType entranceType)
    {
        // Only the first matching type in group order is returned, so for rechargeWelfare with
        // several rebate types present this is the one with the lowest group.
        MainCampExtend mainCamp = FindMainCampByEntranceType(entranceType);
        return mainCamp == null ? null : mainCamp.campDic;
    }

    /// <summary> 入口默认选中的大类(普通活动与特殊活动中的第一个)，没有为 0 </summary>
    public int GetDefaultMainGroup(CampEntranceType entranceType)
    {
        List<BaseMainCamp> mainCamps = Singleton<GameManager>.Instance.BaseCampMgr.GetMainCamp(entranceType);
        // Delegates to BaseCampMgr and takes the group of the first main camp it returns.
        return mainCamps.Count > 0 ? mainCamps[0].Group : 0;
    }

    /// <summary> 入口默认选中的特殊活动大类，没有为 0 </summary>
    public int GetDefaultMainGroupExtend(CampEntranceType entranceType)
    {
        MainCampExtend mainCamp = FindMainCampByEntranceType(entranceType);
        return mainCamp == null ? 0 : mainCamp.group;
    }

    public CampVoExtend GetCampVo(int id, int mainGroup, int group)
    {
        MainCampExtend mainCamp = GetMainCampByGroup(mainGroup);
        List<CampVoExtend> list;
        if (mainCamp == null || !mainCamp.campDic.TryGetValue(group, out list))
            return null;
        // Returns null when the group, the sub group or the id is missing.
        return list.Find(vo => vo.Id == id);
    }

    public bool CanGetReward(int mainGroup, int group)
    {
        MainCampExtend mainCamp = GetMainCampByGroup(mainGroup);
        if (mainCamp == null)
            return false;
        foreach (KeyValuePair<int, List<CampVoExtend>> pair in mainCamp.campDic)
        {
            // A group value of 0 checks every sub group.
            if ((group == 0 || pair.Key == group) && pair.Value.Exists(vo => vo.RewardState == CampRewardState.Reached))
                return true;
        }
        return false;
    }

    public bool IsSubGetAllReward(int mainGroup, int group)
    {
        MainCampExtend mainCamp = GetMainCampByGroup(mainGroup);
        List<CampVoExtend> list;
        if (mainCamp == null || !mainCamp.campDic.TryGetValue(group, out list))
            return false;
        // An empty sub list returns false, not true.
        return list.Count > 0 && list.TrueForAll(vo => vo.RewardState == CampRewardState.Rewarded);
    }

    public bool IsGetAllRewardByMainGroupId(int mainGroup)
    {
        MainCampExtend mainCamp = GetMainCampByGroup(mainGroup);
        if (mainCamp == null)
            return false;
        foreach (List<CampVoExtend> list in mainCamp.campDic.Values)
        {
            // Empty sub lists pass TrueForAll, so only a missing group returns false.
            if (!list.TrueForAll(vo => vo.RewardState == CampRewardState.Rewarded))
                return false;
        }
        return true;
    }

    public bool IsCanGetReward(CampEntranceType entranceType)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCampExtend mainCamp = _mainCampList[i];
            if (IsTheCamp(mainCamp, entranceType) && CanGetReward(mainCamp.group, 0))
                return true;
        }
        return false;
    }

    /// <summary> 领取一个活动的奖励 </summary>
    public void ReqExchange(int id)
    {
        ReqCampRewardExtendMessage message = new ReqCampRewardExtendMessage();
        message.CampId = id;
        message.Times = 1;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    /// <summary> 一次领取多个活动的奖励：只有都能领时才发出 </summary>
    public CampGetRewardResultExtend ReqExchangeList(List<CampVoExtend> list)
    {
        // Example: with three entries of which one is already Rewarded, the call returns NotReach
        // and sends nothing; with all three Reached, three separate requests go out.
        if (list.Count == 0)
            return CampGetRewardResultExtend.Empty;
        if (!list.TrueForAll(vo => vo.RewardState == CampRewardState.Reached))
            return CampGetRewardResultExtend.NotReach;
        for (int i = 0; i < list.Count; i++)
            ReqExchange(list[i].Id);
        return CampGetRewardResultExtend.OK;
    }

    private void Tick()
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            foreach (List<CampVoExtend> list in _mainCampList[i].campDic.Values)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    // Only positive times are decremented, clamped at 0; TickEvent still fires
                    // each second even when nothing changed.
                    if (list[j].LeftTime > 0)
                        list[j].LeftTime = UnityEngine.Mathf.Max(0, list[j].LeftTime - 1);
                }
            }
        }
        if (TickEvent != null)
            TickEvent();
    }

    private void OnResCampExtendList(Message message)
    {
        // There is one main camp per type, so each removed type is reported once.
        List<CampTypeExtend> oldTypes = _mainCampList.ConvertAll(mainCamp => mainCamp.type);
        _mainCampList.Clear();
        List<CampExtendInfo> infoList = ((ResCampExtendListMessage)message).GetCampList();
        for (int i = 0; i < infoList.Count; i++)
        {
            CampVoExtend vo = new CampVoExtend(infoList[i]);
            // Entries are grouped by type, not by main group: a second info of the same type but
            // with another MainGroup joins the existing entry, which keeps the group of the first
            // info.
            MainCampExtend mainCamp = GetMainCampByType(vo.Type);
            if (mainCamp == null)
            {
                mainCamp = new MainCampExtend();
                mainCamp.type = vo.Type;
                mainCamp.group = vo.MainGroup;
                _mainCampList.Add(mainCamp);
            }
            List<CampVoExtend> subList;
            if (!mainCamp.campDic.TryGetValue(vo.SubGroup, out subList))
            {
                subList = new List<CampVoExtend>();
                mainCamp.campDic.Add(vo.SubGroup, subList);
                // The first entry of each sub group also serves as its tab entry.
                mainCamp.subTabInfoList.Add(vo);
            }
            subList.Add(vo);
        }
        _mainCampList.Sort((a, b) => a.group.CompareTo(b.group));

        SystemUnlockMgr unlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        // Only these three entrances are toggled here; the rebate entrances are not unlocked by
        // this message.
        unlockMgr.UpdateSystemUnlockState(SystemType.Camp, FindMainCampByEntranceType(CampEntranceType.LimitCharge) != null, (int)CampEntranceType.LimitCharge);
        unlockMgr.UpdateSystemUnlockState(SystemType.Camp, FindMainCampByEntranceType(CampEntranceType.RechargeLimit) != null, (int)CampEntranceType.RechargeLimit);
        unlockMgr.UpdateSystemUnlockState(SystemType.Camp, FindMainCampByEntranceType(CampEntranceType.newContinueChargeDay) != null, (int)CampEntranceType.newContinueChargeDay);

        // The rebuilt-list event fires before the removal events.
        if (OnActivitiesChangeEvent != null)
            OnActivitiesChangeEvent();

        for (int i = 0; i < oldTypes.Count; i++)
        {
            if (GetMainCampByType(oldTypes[i]) == null && OnDeleteActivityEvent != null)
                OnDeleteActivityEvent(oldTypes[i]);
        }
    }

    private void OnResCampExtendInfoChange(Message message)
    {
        CampVoExtend vo = new CampVoExtend(((ResCampExtendInfoChangeMessage)message).CampInfo);
        MainCampExtend mainCamp = GetMainCampByType(vo.Type);
        List<CampVoExtend> list;
        // Changes for a type or sub group not yet held are dropped until the next full list.
        if (mainCamp == null || !mainCamp.campDic.TryGetValue(vo.SubGroup, out list))
            return;
        int index = list.FindIndex(old => old.Id == vo.Id);
        if (index == -1)
            return;
        list[index] = vo;
        int tabIndex = mainCamp.subTabInfoList.FindIndex(old => old.Id == vo.Id);
        if (tabIndex != -1)
            mainCamp.subTabInfoList[tabIndex] = vo;

        if (SingleCampVoChangedEvent != null)
            SingleCampVoChangedEvent(vo);
    }

    private void OnResCampRewardResult(Message message)
    {
        ResCampRewardResultMessage result = (ResCampRewardResultMessage)message;
        // A Result of 0, and any campaign id not held by this manager, are ignored; any other
        // result for one of this manager's ids raises the fail event.
        if (result.Result == 0 || !_mainCampList.Exists(mainCamp => FindCamp(mainCamp, result.CampId)))
            return;
        if (OnRewardFailEvent != null)
            OnRewardFailEvent();
    }

    private static bool FindCamp(MainCampExtend mainCamp, int id)
    {
        foreach (List<CampVoExtend> list in mainCamp.campDic.Values)
        {
            if (list.Exists(vo => vo.Id == id))
                return true;
        }
        return false;
    }

    private void OnResRewardResult(Message message)
    {
        ResRewardResultMessage reward = (ResRewardResultMessage)message;
        // Accepts results for both ChargeActivity and Camp; CampMgr also reads Camp results into
        // its own list.
        if (reward.SystemType != (int)SystemType.ChargeActivity && reward.SystemType != (int)SystemType.Camp) // the camp panel shows both
            return;
        _rewardItems = reward.GetRewardInfo();
        // The display list is rebuilt from scratch for each accepted result.
        _showCharacters.Clear();
        ItemConfigs itemConfigs = Singleton<ConfigManager>.Instance.Item;
        for (int i = 0; i < _rewardItems.Count; i++)
        {
            ItemInfo item = _rewardItems[i];
            // Ids below ITEM_MIN_ID are skipped without an item-table lookup, and only SoulPiece
            // items are added for display.
            ItemConfig config = item.ItemId >= Global.ITEM_MIN_ID ? itemConfigs.GetConfigById(item.ItemId) : null;
            if (config != null && config.ItemType == (int)ItemType.SoulPiece)
                _showCharacters.Add(new SoulPieceInfo(item.ItemId, item.ItemCount, false, true));
        }
        if (OnActivityRewardItemsEvent != null)
            OnActivityRewardItemsEvent();
    }
}
