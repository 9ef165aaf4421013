/*
 * Drives the recharge screen: a VIP level and progress header, a row of commodity-group toggles,
 * and one shared commodity list that is re-filled for whichever group is selected. Awake hooks the
 * panel's open event, the buttons and the VIP, recharge and month-card manager events, and
 * OnDestroy removes every one of those hooks. Most manager events are ignored while the panel is
 * closed; on open, OnOpenStart rebuilds the toggles, VIP header and activity state instead. A
 * group change arrives through UpdateGroupToggle, which stores the type so later refreshes redraw
 * the same group. Item buy clicks open the confirm panel, and purchase events close it again and
 * show the matching reward.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;


/// <summary>
/// Awake reads the OpenClosePanel with GetComponent and uses it without a null check, so this
/// attribute keeps that lookup from failing.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class RechargePanel : MonoBehaviour
{
    public UILabel labelCurVip;
    public UILabel labelMaxVip;
    public UILabel labelNextVip;
    public UILabel labelNextVipNeedSoul;
    public UILabel labelVipProgress;
    public UIButton btnCheckVip;
    public UIButton btnRechargeBingo;
    public UIGrid btnGrid;

    public UIProgressBar vipProgressBar;
    public UIScrollView rechargeScrollView;
    public UIGrid commodityGroupGrid;
    public UITable rechargeTable;
    public RechargeGroup template;
    public OpenClosePanel rechargeActivityPanel;     // 活动页面
    public CommodityGroupToggle templateGroupToggle;

    /// <summary>
    /// Taken from this object in Awake and used by every handler to skip work while the panel is
    /// closed.
    /// </summary>
    OpenClosePanel _openClosePanel;
    /// <summary>
    /// Holds at most one RechargeGroup, created lazily by RefreshCommodityInfo and reused for every
    /// group type.
    /// </summary>
    List<RechargeGroup> _rechargeList = new List<RechargeGroup>();
    /// <summary>
    /// A pool of toggles that only grows: surplus toggles are hidden, never destroyed.
    /// </summary>
    List<CommodityGroupToggle> _commodityGroupList = new List<CommodityGroupToggle>();
    /// <summary>
    /// The selected group type, set only by UpdateGroupToggle; event-driven refreshes redraw this
    /// type.
    /// </summary>
    int _commodityGroupType = 0;
    public int defaultBuySoulType = 0;
    /// <summary>
    /// Executed only when a VIP privilege change arrives while the panel is open.
    /// </summary>
    public EventDelegate onVipLvChange = new EventDelegate();


    private void Awake()
    {
        // A missing binding is only logged, and only in debug builds; setup then carries on
        // regardless.
        if (labelCurVip == null || labelMaxVip == null || labelNextVip == null
             || labelNextVipNeedSoul == null || labelVipProgress == null || btnCheckVip == null
             || rechargeScrollView == null || rechargeActivityPanel == null || rechargeTable == null
             || template == null || btnRechargeBingo == null || btnGrid == null || commodityGroupGrid == null
             || templateGroupToggle == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("RechargePanel component not bind!:{0}", ComponentUtil.GetFullPrefabHierarchy(transform)));
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        EventDelegate.Add(btnCheckVip.onClick, OnChechVip);
        EventDelegate.Add(btnRechargeBingo.onClick, OnOpenRechargeBingoPanel);

        // Custom sorting orders toggles by their names, which OnUpdateGroupToggle sets to the
        // group id.
        commodityGroupGrid.sorting = UIGrid.Sorting.Custom;
        commodityGroupGrid.onCustomSort = SortItem;
        // The template is kept inactive and serves only as the source for cloned toggles.
        templateGroupToggle.gameObject.SetActive(false);

        GameManager gm = Singleton<GameManager>.Instance;
        gm.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
        gm.VipMgr.OnVipPrivilegeChangeEvent += OnVipPrivilegeChange;
        gm.RechargeMgr.OnPurchaseCommodityEvent += OnPurchaseCommodity;

        gm.MonthCardMgr.OnPurchasedMonthCardEvent += OnPurchasedMonthCard;
        gm.MonthCardMgr.OnMonthCardValidityChangedEvent += OnMonthCardValidityChanged;

        gm.RechargeMgr.OnCommidityOnSellListUpdateEvent += OnCommidityOnSellListUpdate;
        gm.RechargeMgr.OnInitCommodityInfoEvent += OnInitCommodityInfo;
        gm.RechargeMgr.CommodityBaseRewardRatioChangedEvent += OnCommodityBaseRewardRatioChanged;
        gm.RechargeMgr.OnRechargeActivityChangedEvent += OnRechargeActivityChanged;
    }

    /// <summary>
    /// Removes the purchase handler that RefreshCommodityInfo adds to the created group.
    /// </summary>
    void Uninit()
    {
        for(int i=0; i<_rechargeList.Count; ++i)
        {
            _rechargeList[i].OnPurchaseEvent -= OnPurchased;
        }
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        { 
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        GameManager gm = Singleton<GameManager>.Instance;
        // The manager instance is checked because it may already be gone when this object is
        // destroyed.
        if (gm != null)
        {
            gm.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
            gm.VipMgr.OnVipPrivilegeChangeEvent -= OnVipPrivilegeChange;
            gm.RechargeMgr.OnPurchaseCommodityEvent -= OnPurchaseCommodity;
            gm.MonthCardMgr.OnMonthCardValidityChangedEvent -= OnMonthCardValidityChanged;
            gm.MonthCardMgr.OnPurchasedMonthCardEvent -= OnPurchasedMonthCard;
            gm.RechargeMgr.OnCommidityOnSellListUpdateEvent -= OnCommidityOnSellListUpdate;
            gm.RechargeMgr.OnInitCommodityInfoEvent -= OnInitCommodityInfo;
            gm.RechargeMgr.CommodityBaseRewardRatioChangedEvent -= OnCommodityBaseRewardRatioChanged;
            gm.RechargeMgr.OnRechargeActivityChangedEvent -= OnRechargeActivityChanged;
            
        }
        Uninit();
    }

    void OnMonthCardValidityChanged(int commodityId, MonthCardMgr.ValidityChangedType type, int validity)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateCommodityInfo(commodityId);
    }

    void OnPurchasedMonthCard(int commodityId, bool isExpiry)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // An expired commodity needs the whole group redrawn, while a still-valid one only needs
        // its own entry updated.
        if (isExpiry)
        {
            RefreshCommodityInfo(_commodityGroupType);
        }
        else
        {
            UpdateCommodityInfo(commodityId);
        }
        ShowPurchaseReward(commodityId);
    }
    void OnPurchaseCommodity(int commodityId, CommodityType commodityType, int purchasedTimes)
    {
        // Only normal commodities are handled here; month-card purchases come through
        // OnPurchasedMonthCard.
        if (!_openClosePanel.IsOpened || commodityType != CommodityType.Normal)
        {
            return;
        }
        bool isExpiry = Singleton<GameManager>.Instance.RechargeMgr.GetNormalCommodity(commodityId).IsExpiry;
        if (isExpiry)
        {
            RefreshCommodityInfo(_commodityGroupType);
        }
        else
        {
            UpdateCommodityInfo(commodityId);
        }

        ShowPurchaseReward(commodityId);
    }

    void OnVipBaseInfoChange (VipMgr.VipAttributeType vipChangedType)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        UpdateVipInfo();
    }

    void OnVipPrivilegeChange()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        onVipLvChange.Execute();
    }

    void OnOpenStart(object param)
    {
        List < int > groupList = Singleton<GameManager>.Instance.RechargeMgr.GetCommidityTypeList();
        // Falls back to type 0 when there are no groups; the list is only refreshed here if the
        // first group is already the stored type, e.g. stored 0 and first group 0.
        int commodityType = groupList.Count > 0 ? groupList[0] : 0;
        
        if (groupList.Count > 0 && _commodityGroupType == commodityType)
        {
            RefreshCommodityInfo(commodityType);
        }
        // Rebuilds the toggles and selects the first one.
        OnUpdateGroupToggle();
        UpdateVipInfo();
        rechargeActivityPanel.OpenPanel();
        UpdateRechargeBingoState();

        PlatformUtil.UpdatePayType();

        // The open parameter is cast to Recharge with no type check, so any non-null parameter
        // must be a Recharge.
        if (param != null)
        {
            Recharge rechargeParam = (Recharge)param;
            if (rechargeParam.CommodityId != 0)
            {
                // A non-zero commodity id goes straight to the purchase confirm panel, as if that
                // item had been clicked.
                OnPurchased(rechargeParam.CommodityId);
            }
            // The third toggle is selected for the IsCamp case, but only when at least three
            // toggles exist.
            if (_commodityGroupList.Count > 2 && rechargeParam.IsCamp)
            {
                _commodityGroupList[2].EnableSelect();
            }
        }
    }  

    void OnCommodityBaseRewardRatioChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        RefreshCommodityInfo(_commodityGroupType);
    }
    void OnInitCommodityInfo()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        RefreshCommodityInfo(_commodityGroupType);
    }
    void UpdateVipInfo()
    {
        VipMgr vipMgr = Singleton<GameManager>.Instance.VipMgr;
        labelCurVip.text = vipMgr.CurVipLv.ToString();
        if (vipMgr.CurVipLv < vipMgr.VipMaxLv)
        {
            labelMaxVip.gameObject.SetActive(false);
            labelNextVip.gameObject.SetActive(true);
            labelVipProgress.gameObject.SetActive(true);
            // Manager values are divided by 100 for display; with a balance of 2500 and 10000
            // needed, cur is 25, max is 100, the bar shows 0.25 and the remaining amount reads 75.
            float cur = vipMgr.GetVipChargeSoulBalance() / 100f;
            float max = vipMgr.GetRequiredChargeSoulToUpgrade(vipMgr.CurVipLv, vipMgr.CurVipLv + 1) / 100f;
            vipProgressBar.value = cur / max;
            labelNextVip.text = string.Format(LanUtil.GetLanStr(6505), vipMgr.CurVipLv + 1);

            // The remaining amount is rounded to two decimals, so 75.333 shows as 75.33.
            labelNextVipNeedSoul.text = string.Format(LanUtil.GetLanStr(6516), Math.Round(max - cur, 2));
            labelVipProgress.text = string.Format(LanUtil.GetLanStr(6504), cur, max);
        }
        else
        {
            labelMaxVip.gameObject.SetActive(true);
            labelNextVip.gameObject.SetActive(false);
            labelVipProgress.gameObject.SetActive(false);
            // At the maximum level the bar is forced full and the next-level labels are hidden.
            vipProgressBar.value = 1.0f;
        }
    }

    void OnCommidityOnSellListUpdate()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        RefreshCommodityInfo(_commodityGroupType);
    }

    void RefreshCommodityInfo(int commodityGroupType)
    {
        RechargeGroup rechargeGroup = null;
        // The group is cloned from the template once, at the template's position, rotation and
        // scale, then placed under the table; later calls reuse it.
        if (_rechargeList.Count == 0)
        {
            Transform parent = template.transform;
            rechargeGroup = GameObject.Instantiate(template, parent.position, parent.rotation);
            rechargeGroup.transform.parent = rechargeTable.transform;
            rechargeGroup.transform.localScale = parent.localScale;
            // This handler stays attached until Uninit runs from OnDestroy.
            rechargeGroup.OnPurchaseEvent += OnPurchased;
            _rechargeList.Add(rechargeGroup);
        }
        else
        {
            rechargeGroup = _rechargeList[0];
        }

        rechargeGroup.gameObject.SetActive(true);
        rechargeGroup.SetCommodityGroup(commodityGroupType);

        // The table is laid out again and the scroll view reset after the content changes, so the
        // list starts from the top.
        rechargeTable.Reposition();
        rechargeScrollView.ResetPosition();
    }

    void OnPurchased(int commodityId)
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.RechargeConfirmPanel, false, commodityId);
    }

    void ShowPurchaseReward(int commodityId)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The confirm panel opened by OnPurchased is closed before the reward is shown.
        uiMgr.ClosePanel(PanelType.RechargeConfirmPanel, false);
        GameManager gm = Singleton<GameManager>.Instance;
        RechargeMgr rm = gm.RechargeMgr;
        RechargeBaseInfo rechargeBaseInfo = rm.GetRechargeBaseInfo(commodityId);
        // Normal items show the manager's current reward list; month cards and privileges show
        // that card's extra rewards; any other type shows a text tip naming the item.
        CommodityType commodityType = (CommodityType)rechargeBaseInfo.CommodityType;
        if (commodityType == CommodityType.Normal)
        {
            ShowReward(rm.CurNormalCommodityRewardList);
        }
        else if (commodityType == CommodityType.MonthCard || commodityType == CommodityType.PermanentMonthCard
            || commodityType == CommodityType.Privilege)
        {
            List < RewardItem > monthCardRewards = gm.MonthCardMgr.GetMonthCard(commodityId).GetExtraRewardList();
            ShowReward(monthCardRewards);
        }
        else
        {
            ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(rechargeBaseInfo.ItemID);
            string str = string.Format(LanUtil.GetLanStr(6506), LanUtil.GetLanStr(itemConfig.ItemName));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(str);
        }
    }

    void ShowReward(List<RewardItem> rewardList)
    {
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // Rewards are filled in only when the reward panel actually opens.
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel = panel.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(rewardList);
        }
    }

    void UpdateCommodityInfo(int id)
    {
        RechargeBaseInfo rechargeBaseInfo = Singleton<GameManager>.Instance.RechargeMgr.GetRechargeBaseInfo(id);
        // Only the first group whose display type matches the commodity is updated; if none
        // matches, nothing changes.
        for (int i = 0; i < _rechargeList.Count; ++i)
        {
            RechargeGroup rechargeIconInfo = _rechargeList[i];
            if (rechargeIconInfo.DisplayTypeId == rechargeBaseInfo.CommodityDisplayType)
            {
                rechargeIconInfo.SetCommodityItem(rechargeBaseInfo);
                break;
            }
        }
    }

    
    /// <summary>
    /// Closes this panel before opening the VIP panel.
    /// </summary>
    void OnChechVip()
    {
        ClosePanel();
        Singleton<UIManager>.Instance.OpenPanel(PanelType.VipPanel);
    }

    void OnRechargeActivityChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateRechargeBingoState();
    }

    void UpdateRechargeBingoState()
    {
        RechargeMgr mgr = Singleton<GameManager>.Instance.RechargeMgr;
        // The bingo button is shown only while the base reward ratio activity is open, and the
        // button grid is laid out again to close the gap.
        bool isOpen = mgr.IsBaseRewardRatioActivityOpen;
        
        btnRechargeBingo.gameObject.SetActive(isOpen);
        btnGrid.Reposition();
    }

    void OnOpenRechargeBingoPanel()
    {
        Singleton<UIManager>.Instance.OpenPanel(PanelType.RechargeBingoPanel);
    }

    public void ClosePanel()
    {
        _openClosePanel.ClosePanel();
    }
    
    void OnUpdateGroupToggle()
    {
        List<int> list = Singleton<GameManager>.Instance.RechargeMgr.GetCommidityTypeList();
        // The size difference is the number of toggles to add; with 2 pooled toggles and 5 groups,
        // 3 clones are made.
        int poolAmount = Mathf.Abs(_commodityGroupList.Count - list.Count);
        if (_commodityGroupList.Count < list.Count)
        {
            // 创建默认模版
            Transform parent = templateGroupToggle.transform;
            for (int i = 0; i < poolAmount; ++i)
            {
                CommodityGroupToggle tableInfo = GameObject.Instantiate(templateGroupToggle, parent.position, parent.rotation);
                tableInfo.transform.parent = commodityGroupGrid.transform;
                tableInfo.transform.localScale = parent.localScale;
                _commodityGroupList.Add(tableInfo);
            }
        }

        for (int i = 0; i < _commodityGroupList.Count; ++i)
        {
            CommodityGroupToggle commodityGroupToggle = _commodityGroupList[i];
            // Toggles past the end of the group list are hidden, not removed, so they can be
            // reused later.
            if (i >= list.Count)
            {
                commodityGroupToggle.gameObject.SetActive(false);
            }
            else
            {
                int id = list[i];
                commodityGroupToggle.SetCommodityGroupInfo(id);
                // The name must stay the numeric id, because SortItem parses it to order the grid.
                commodityGroupToggle.name = id.ToString();
                commodityGroupToggle.gameObject.SetActive(true);
            }
        }
        commodityGroupGrid.Reposition();
        // The first toggle is selected after every rebuild, whichever group was chosen before.
        if (_commodityGroupList.Count > 0)
        {
            _commodityGroupList[0].EnableSelect();
        }
        else
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("without commodityGroup ?");
            }
        }
    }
    /// <summary>
    /// Called with the chosen group type; stores it and redraws the commodity list for that group.
    /// </summary>
    public void UpdateGroupToggle(int type)
    {
        _commodityGroupType = type;
        RefreshCommodityInfo(_commodityGroupType);
    }

    private static int SortItem(Transform a, Transform b)
    {
        //UIGrid的OnCustomSort
        //比较两个Transform决定显示的优先级
        int val1 = int.Parse(a.name);
        // int.Parse throws if a child of the grid has a name that is not an integer; ids sort
        // ascending, so 3 comes before 12.
        int val2 = int.Parse(b.name);
        return val1.CompareTo(val2);
    }

    public void TurnDefaultBuySoulGroup()
    {
        // Every toggle whose type equals defaultBuySoulType is selected, hidden toggles included.
        for (int i = 0; i < _commodityGroupList.Count; i++)
        {
            int typeId = _commodityGroupList[i].GetCommodityTypeId();
            if (typeId == defaultBuySoulType)
            {
                _commodityGroupList[i].EnableSelect();
            }
        }
    }
}
