/*
 * Keeps the client's copy of the ordinary activities the server sends. They are grouped into
 * MainCamp entries by main group and, inside each, into lists by sub group. It answers
 * reward-state queries for panels and entrance buttons. A full list message rebuilds everything,
 * updates the Activity and Crush entrance unlock states and reports activity types that
 * disappeared; a change message replaces one existing entry. Reward requests and exchange codes
 * only send messages, and their results come back through the reward-result and exchange-code
 * handlers. Any player attribute change re-evaluates the reward state of every entry.
 */
using System.Collections.Generic;

/// <summary>
/// 活动系统：服务器发来的开放活动(CampInfo)按大类(mainGroup)、小类(subGroup)分成 MainCamp；
/// 主界面的活动按钮按入口类型(CampEntranceType)打开各自的活动界面。
/// 领奖、兑换(ReqCampRewardExtendMessage)与兑换码(ReqExchangeCodeRewardMessage)由服务器判定，结果改变活动状态。
/// </summary>
public class CampMgr : GameSystem
{
    /// <summary>
    /// Re-sorted by group after each full rebuild, so iterating it visits main groups in ascending
    /// order.
    /// </summary>
    private List<MainCamp> _mainCampList = new List<MainCamp>();
    /// <summary>
    /// Replaced by each reward result for the Camp system; results for other system types leave it
    /// unchanged.
    /// </summary>
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();

    /// <summary> 活动列表整体变化 </summary>
    public event Callback OnActivitiesChangeEvent;

    /// <summary> 某类活动被删除 </summary>
    public event Callback<CampType> OnActivityChangeEvent;

    /// <summary> 单个活动数据变化 </summary>
    public event Callback<CampVo> SingleCampVoChangedEvent;

    /// <summary> 领到活动奖励(RewardItems) </summary>
    public event Callback OnActivityRewardItemsEvent;

    /// <summary> 兑换码结果 </summary>
    public event Callback<int> OnExchangeCodeRewardEvent;

    public List<MainCamp> MainCampList { get { return _mainCampList; } }

    /// <summary> 最近一次领到的奖励 </summary>
    public List<ItemInfo> RewardItems { get { return _rewardItems; } }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResCampListMessage += OnResCampList;
        protocol.OnResCampInfoChangeMessage += OnResCampInfoChange;
        protocol.OnResExchangeCodeRewardMessage += OnResExchangeCodeReward;
        protocol.OnResRewardResultMessage += OnResRewardResult;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            Protocol protocol = net.Protocol;
            protocol.OnResCampListMessage -= OnResCampList;
            protocol.OnResCampInfoChangeMessage -= OnResCampInfoChange;
            protocol.OnResExchangeCodeRewardMessage -= OnResExchangeCodeReward;
            protocol.OnResRewardResultMessage -= OnResRewardResult;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
        }
        _mainCampList.Clear();
    }

    public override void OnLogin(bool isInit)
    {
        // Only the first login clears the data; later logins keep it until the server sends the
        // list again.
        if (!isInit)
            return;
        _mainCampList.Clear();
        _rewardItems.Clear();
    }

    /// <summary>入口类型对应的活动界面</summary>
    public static PanelType GetPanelType(CampEntranceType entranceType)
    {
        // Entrance types not listed here, including Activity and None, fall back to the generic
        // CampPanel.
        switch (entranceType)
        {
            case CampEntranceType.rechargeWelfare:
            case CampEntranceType.zhanlifanli:
            case CampEntranceType.touzifanli:
            case CampEntranceType.laofufanli:
                return PanelType.ChargeActivityPanel;
            case CampEntranceType.LimitCharge:
                return PanelType.LimitChargePanel;
            case CampEntranceType.RechargeLimit:
                return PanelType.RechargeDaysGoldPanel;
            case CampEntranceType.newContinueChargeDay:
            case CampEntranceType.newCountinue:
                return PanelType.NewContinueChargeDayPanel;
            case CampEntranceType.Crush:
                return PanelType.CrushPanel;
            default:
                return PanelType.CampPanel;
        }
    }

    /// <summary> 活动所属的入口：消消乐积分活动在消消乐入口，其余在普通活动入口 </summary>
    public static bool IsTheCamp(MainCamp mainCamp, CampEntranceType entranceType)
    {
        // A group's entrance is decided by the type of its first sub tab: Crush goes to the Crush
        // entrance and every other type to Activity. A group with no sub tabs matches no entrance.
        if (mainCamp.subTabInfoList.Count == 0)
            return false;
        CampType type = mainCamp.subTabInfoList[0].Type;
        CampEntranceType campEntrance = type == CampType.Crush ? CampEntranceType.Crush : CampEntranceType.Activity;
        return campEntrance == entranceType;
    }

    /// <summary> 领奖后会超出上限的物品(背包放不下)，没有则为 null </summary>
    public static ItemInfo GetFullItemAfterReward(List<CampBaseReward> rewardList)
    {
        if (rewardList == null)
            return null;
        ItemConfigs itemConfigs = Singleton<ConfigManager>.Instance.Item;
        for (int i = 0; i < rewardList.Count; i++)
        {
            ItemInfo info = rewardList[i].ItemInfo;
            // Null entries and ids below ITEM_MIN_ID are not looked up in the item table and never
            // count as overflowing.
            if (info == null || info.ItemId < Global.ITEM_MIN_ID)
                continue;
            ItemConfig config = itemConfigs.GetConfigById(info.ItemId);
            // A Maxcount of 0 means there is no cap. Example: owning 95 with a Maxcount of 100 and
            // a reward of 10 gives 105 > 100, so that reward is returned; only the first such item
            // is reported.
            if (config != null && config.Maxcount > 0 && ItemUtil.GetItemCount(info.ItemId) + info.ItemCount > config.Maxcount)
                return info;
        }
        return null;
    }

    public MainCamp FindMainCampByGroup(int mainGroup)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            if (_mainCampList[i].group == mainGroup)
                return _mainCampList[i];
        }
        return null;
    }

    public List<CampVo> GetCampVoList(int mainGroup, int subGroup)
    {
        MainCamp mainCamp = FindMainCampByGroup(mainGroup);
        List<CampVo> list;
        if (mainCamp != null && mainCamp.campDic.TryGetValue(subGroup, out list))
            return list;
        // A missing group or sub group yields a new empty list, so callers can iterate without a
        // null check, but adding to that list stores nothing.
        return new List<CampVo>();
    }

    public CampVo GetCampVo(int id, int mainGroup, int group)
    {
        List<CampVo> list = GetCampVoList(mainGroup, group);
        for (int i = 0; i < list.Count; i++)
        {
            if (list[i].Id == id)
                return list[i];
        }
        return null;
    }

    /// <summary> 入口下的活动：大类 -> 该大类的全部活动；没有则为 null </summary>
    public Dictionary<int, List<CampVo>> FindInfoDicByEntranceType(CampEntranceType entranceType)
    {
        // Stays null when no group matches; OnResCampList uses that null to lock the entrance.
        Dictionary<int, List<CampVo>> dic = null;
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            if (!IsTheCamp(mainCamp, entranceType))
                continue;
            List<CampVo> list = new List<CampVo>();
            // All sub groups of a main group are flattened into one list, in the dictionary's
            // enumeration order.
            foreach (List<CampVo> subList in mainCamp.campDic.Values)
                list.AddRange(subList);
            if (dic == null)
                dic = new Dictionary<int, List<CampVo>>();
            dic[mainCamp.group] = list;
        }
        return dic;
    }

    /// <summary> 大类(group 为 0 时)或其中一个小类有可领的奖励 </summary>
    public bool CanGetReward(int mainGroup, int group)
    {
        MainCamp mainCamp = FindMainCampByGroup(mainGroup);
        if (mainCamp == null)
            return false;
        foreach (KeyValuePair<int, List<CampVo>> pair in mainCamp.campDic)
        {
            // A group value of 0 means every sub group of the main group is checked.
            if (group != 0 && pair.Key != group)
                continue;
            for (int i = 0; i < pair.Value.Count; i++)
            {
                if (pair.Value[i].RewardState == CampRewardState.Reached)
                    return true;
            }
        }
        return false;
    }

    /// <summary> 小类的奖励都已领取 </summary>
    public bool IsSubGetAllReward(int mainGroup, int group)
    {
        List<CampVo> list = GetCampVoList(mainGroup, group);
        // An empty or missing sub group returns false rather than counting as fully claimed.
        return list.Count > 0 && list.TrueForAll(IsRewarded);
    }

    /// <summary> 大类的奖励都已领取 </summary>
    public bool IsGetAllRewardByMainGroupId(int mainGroup)
    {
        MainCamp mainCamp = FindMainCampByGroup(mainGroup);
        if (mainCamp == null)
            return false;
        foreach (List<CampVo> list in mainCamp.campDic.Values)
        {
            // Unlike in IsSubGetAllReward, an empty sub list passes TrueForAll, so only a missing
            // main group returns false.
            if (!list.TrueForAll(IsRewarded))
                return false;
        }
        return true;
    }

    public bool IsCanGetReward(CampEntranceType entranceType)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            MainCamp mainCamp = _mainCampList[i];
            // Passes 0 as the sub group, so a claimable entry in any sub group of a matching main
            // group counts.
            if (IsTheCamp(mainCamp, entranceType) && CanGetReward(mainCamp.group, 0))
                return true;
        }
        return false;
    }

    /// <summary> 开放中的系统活动(商店折扣、免费刷新、战斗奖励)在该条件下的参数，没有为 -1 </summary>
    public int GetOpenedSystemParam(CampType type, int condition)
    {
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            foreach (List<CampVo> list in _mainCampList[i].campDic.Values)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    CampVo vo = list[j];
                    if (vo.Type != type)
                        continue;
                    // The first entry of the given type whose parameter is not -1 wins, with
                    // groups scanned in ascending order; -1 from GetSystemParam means the
                    // condition does not apply.
                    int param = vo.GetSystemParam(condition);
                    if (param != -1)
                        return param;
                }
            }
        }
        return -1;
    }

    /// <summary> 领取活动奖励(兑换活动即兑换一次) </summary>
    public void ReqGetReward(int id, int mainGroup, int group)
    {
        ReqCampRewardExtendMessage message = new ReqCampRewardExtendMessage();
        message.CampId = id;
        // Times is fixed at 1, so each call claims or exchanges once.
        message.Times = 1;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    /// <summary> 用兑换码领奖 </summary>
    public void ReqExchangeCodeReward(string code)
    {
        ReqExchangeCodeRewardMessage message = new ReqExchangeCodeRewardMessage();
        message.Code = code;
        Singleton<UnityNetWork>.Instance.SendMessage(message, false);
    }

    private static bool IsRewarded(CampVo vo)
    {
        return vo.RewardState == CampRewardState.Rewarded;
    }

    private static CampVo CreateCampVo(CampInfo info)
    {
        CampVo vo;
        // SubPanelType picks the entry class. System and Announcement have their own classes. Any
        // other type becomes a ranking entry when RankType is non-zero, and a plain reward entry
        // otherwise.
        switch ((CampSubPanelType)info.SubPanelType)
        {
            case CampSubPanelType.System:
                vo = new SystemCampVo(info);
                break;
            case CampSubPanelType.Announcement:
                vo = new NoRewardVo(info);
                break;
            default:
                vo = info.RankType != 0 ? (CampVo)new RankingCampVo(info) : new RewardCampVo(info);
                break;
        }
        // The reward state is computed here, so a newly built entry is ready for queries before
        // any attribute change arrives.
        vo.UpdateRewardState();
        return vo;
    }

    private void OnResCampList(Message message)
    {
        // Collects each type present before the rebuild once, so that removed types can be
        // reported afterwards.
        List<CampType> oldTypes = new List<CampType>();
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            foreach (List<CampVo> list in _mainCampList[i].campDic.Values)
                list.ForEach(vo => { if (!oldTypes.Contains(vo.Type)) oldTypes.Add(vo.Type); });
        }

        _mainCampList.Clear();
        List<CampInfo> infoList = ((ResCampListMessage)message).GetCampList();
        List<CampType> newTypes = new List<CampType>();
        for (int i = 0; i < infoList.Count; i++)
        {
            CampVo vo = CreateCampVo(infoList[i]);
            if (!newTypes.Contains(vo.Type))
                newTypes.Add(vo.Type);
            MainCamp mainCamp = FindMainCampByGroup(vo.MainGroup);
            if (mainCamp == null)
            {
                mainCamp = new MainCamp();
                mainCamp.group = vo.MainGroup;
                _mainCampList.Add(mainCamp);
            }
            List<CampVo> subList;
            if (!mainCamp.campDic.TryGetValue(vo.SubGroup, out subList))
            {
                subList = new List<CampVo>();
                mainCamp.campDic.Add(vo.SubGroup, subList);
                // Only the first entry of each new sub group becomes its tab entry; later entries
                // of that sub group only go into its list.
                mainCamp.subTabInfoList.Add(vo);
            }
            subList.Add(vo);
        }
        // Sorting happens after grouping, so the groups end up in ascending order whatever order
        // the message used.
        _mainCampList.Sort((a, b) => a.group.CompareTo(b.group));

        SystemUnlockMgr unlockMgr = Singleton<GameManager>.Instance.SystemUnLockMgr;
        // Each entrance is unlocked when at least one group maps to it and locked again when none
        // does; the entrance value is passed as the extra parameter.
        unlockMgr.UpdateSystemUnlockState(SystemType.Camp, FindInfoDicByEntranceType(CampEntranceType.Activity) != null, (int)CampEntranceType.Activity);
        unlockMgr.UpdateSystemUnlockState(SystemType.Camp, FindInfoDicByEntranceType(CampEntranceType.Crush) != null, (int)CampEntranceType.Crush);

        // The whole-list event fires before the removal events, so handlers for a removed type run
        // against data that is already rebuilt.
        if (OnActivitiesChangeEvent != null)
            OnActivitiesChangeEvent();

        for (int i = 0; i < oldTypes.Count; i++)
        {
            if (!newTypes.Contains(oldTypes[i]) && OnActivityChangeEvent != null)
                OnActivityChangeEvent(oldTypes[i]);
        }
    }

    private void OnResCampInfoChange(Message message)
    {
        CampVo vo = CreateCampVo(((ResCampInfoChangeMessage)message).CampInfo);
        List<CampVo> list = GetCampVoList(vo.MainGroup, vo.SubGroup);
        // Only entries already in the list are replaced; an entry with a new id, or in a group or
        // sub group not yet held, is ignored until the next full list.
        int index = list.FindIndex(old => old.Id == vo.Id);
        if (index == -1)
            return;
        list[index] = vo;
        // The group must exist here, because a non-empty list was found for it above.
        MainCamp mainCamp = FindMainCampByGroup(vo.MainGroup);
        int tabIndex = mainCamp.subTabInfoList.FindIndex(old => old.Id == vo.Id);
        // Keeps the tab entry pointing at the new object when the replaced entry was the first of
        // its sub group.
        if (tabIndex != -1)
            mainCamp.subTabInfoList[tabIndex] = vo;

        if (SingleCampVoChangedEvent != null)
            SingleCampVoChangedEvent(vo);
    }

    private void OnResExchangeCodeReward(Message message)
    {
        if (OnExchangeCodeRewardEvent != null)
            OnExchangeCodeRewardEvent(((ResExchangeCodeRewardMessage)message).Result);
    }

    private void OnResRewardResult(Message message)
    {
        ResRewardResultMessage reward = (ResRewardResultMessage)message;
        // CampSpecialMgr also handles reward results for the Camp system, so both managers fill
        // their own reward lists from the same message.
        if (reward.SystemType != (int)SystemType.Camp)
            return;
        _rewardItems = reward.GetRewardInfo();
        if (OnActivityRewardItemsEvent != null)
            OnActivityRewardItemsEvent();
    }

    // 兑换活动按拥有的物品判断能否兑换：物品数量变了就重新判断
    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Runs on every attribute change, not only item count changes, and rechecks every entry;
        // only entries that report IsHasCostItemChanged raise the single-entry event.
        for (int i = 0; i < _mainCampList.Count; i++)
        {
            foreach (List<CampVo> list in _mainCampList[i].campDic.Values)
            {
                for (int j = 0; j < list.Count; j++)
                {
                    CampVo vo = list[j];
                    vo.UpdateRewardState();
                    if (vo.IsHasCostItemChanged && SingleCampVoChangedEvent != null)
                        SingleCampVoChangedEvent(vo);
                }
            }
        }
    }
}
