/*
 * Shows the VIP welfare reward the player can claim now, a recycled list of reward rows for VIP
 * levels 1 to the maximum, and claim and recharge buttons. The UIWrapContent reuses a fixed set of
 * row objects. Its item-list events keep _rewardList in the same order as its items, and its
 * initialize callback fills the row at wrapIndex with the level for realIndex. Opening the panel
 * refreshes the current reward, the rows, the claim state and the scroll position, and manager
 * events refresh the same parts while it is open.
 */
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// vip welfare panel
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class VipWelfarePanel : MonoBehaviour
{
    public UIWrapContent wrapWelfare;
    public VipWelfareRewardItem curReward;
    public UIButton btnRecharge;
    public UIButton btnGetReward;
    public GameObject gettedReward;
    public UIScrollView scrollView;

    /// <summary>
    /// Row components in the same order as wrapWelfare's items, so a wrapIndex from the wrap
    /// content indexes straight into this list.
    /// </summary>
    List<VipWelfareRewardItem> _rewardList = new List<VipWelfareRewardItem>();

    OpenClosePanel _openClosePanel;

    void Awake()
    {
        // Missing bindings are only logged; the method still goes on to attach every handler.
        if (btnRecharge == null || btnGetReward == null || scrollView == null
            || gettedReward == null || wrapWelfare == null || curReward == null)
        {
            if (Global.DEBUG) Debug.LogError("VipWelfarePanel component not bind!");
        }

        EventDelegate.Add(btnGetReward.onClick, OnGetRewardClick);

        EventDelegate.Add(btnRecharge.onClick, OnOpenRecharge);

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanlOpenStart;

        // These three handlers keep _rewardList in step with the wrap content's rows; OnDestroy
        // removes them again.
        wrapWelfare.onInitializeItem += OnUpdateItem;
        wrapWelfare.OnInitItemList += OnInitItemList;
        wrapWelfare.OnAddItemEvent   += OnAddItem;

        GameManager gameMgr = GameManager.Instance;
        gameMgr.VipWelfareMgr.GotRewardEvent += OnGetReward;
        gameMgr.VipWelfareMgr.CurRewardListChangedEvent += OnCurRewardListChanged;
        gameMgr.VipWelfareMgr.CanGetRewardStateChangedEvent += OnCanGetRewardStateChanged;
        gameMgr.VipMgr.OnVipBaseInfoChangeEvent += OnVipBaseInfoChange;
    }

    void OnDestroy()
    {
        if(_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanlOpenStart;
        }

        if(wrapWelfare != null)
        {
            wrapWelfare.onInitializeItem -= OnUpdateItem;
            wrapWelfare.OnInitItemList -= OnInitItemList;
            wrapWelfare.OnAddItemEvent -= OnAddItem;
        }

        GameManager gameMgr = GameManager.Instance;
        if(gameMgr != null)
        {
            gameMgr.VipWelfareMgr.GotRewardEvent -= OnGetReward;
            gameMgr.VipWelfareMgr.CurRewardListChangedEvent -= OnCurRewardListChanged;
            gameMgr.VipWelfareMgr.CanGetRewardStateChangedEvent -= OnCanGetRewardStateChanged;
            gameMgr.VipMgr.OnVipBaseInfoChangeEvent -= OnVipBaseInfoChange;
        }
    }

    void OnPanlOpenStart(object param)
    {
        // Runs the three refreshes in turn, then returns the scroll view to its start position.
        UpdateCurReward();

        UpdateRewardsInfo();

        UpdateCanGetRewardState();

        scrollView.ResetPosition();
    }

    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Row fills requested while the panel is closed are skipped; opening the panel calls
        // UpdateRewardsInfo to fill them.
        if (!_openClosePanel.IsOpened)
            return;

        // Row data starts at level 1: realIndex 0 shows level 1 and realIndex 4 shows level 5, so
        // level 0 has no row.
        int vipLevel = realIndex + 1;

        _rewardList[wrapIndex].SetRewardInfo(vipLevel);
    }

    void OnInitItemList()
    {
        // Rebuilt from scratch so its order mirrors wrapWelfare.ItemList.
        _rewardList.Clear();

        List<Transform> itemList = wrapWelfare.ItemList;

        for(int i = 0; i < itemList.Count; i++)
        {
            Transform itemTsm = itemList[i];
            VipWelfareRewardItem item = itemTsm.GetComponent<VipWelfareRewardItem>();
            _rewardList.Add(item);
        }
    }

    void OnAddItem(Transform item)
    {
        VipWelfareRewardItem itemComponent = item.GetComponent<VipWelfareRewardItem>();
        _rewardList.Add(itemComponent);
    }

    void UpdateRewardsInfo()
    {
        int vipMaxLevel = GameManager.Instance.VipMgr.VipMaxLv;

        // The list spans levels 1 to VipMaxLv, so MaxIndex is the maximum level minus one; with a
        // maximum of 12 it is 11. When the count is unchanged, the rows are refreshed with
        // ForceUpdateItemList; otherwise the new MaxIndex is assigned.
        if(wrapWelfare.MaxIndex == vipMaxLevel - 1)
        {
            wrapWelfare.ForceUpdateItemList();
        }
        else
        {
            wrapWelfare.MaxIndex = vipMaxLevel - 1;
        }
    }

    void OnGetReward()
    {
        // The reward panel opens only for claims that arrive while this panel is open, and it
        // lists VipWelfareMgr.RewardList.
        if (!_openClosePanel.IsOpened)
            return;

        UIManager uiMgr = UIManager.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel rewardOpenClose = uiMgr.GetPanel(PanelType.RewardPanel);
            RewardPanel rewardPanel        = rewardOpenClose.GetComponent<RewardPanel>();

            rewardPanel.UpdateReward(GameManager.Instance.VipWelfareMgr.RewardList, null, null, false);
        }
    }

    void UpdateCurReward()
    {
        curReward.SetRewardInfo(GameManager.Instance.VipWelfareMgr.RewardList);
    }

    void OnCurRewardListChanged()
    {
        if (!_openClosePanel)
            return;

        UpdateCurReward();
    }

    void OnCanGetRewardStateChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateCanGetRewardState();
    }

    void OnVipBaseInfoChange(VipMgr.VipAttributeType vipChangedType)
    {
        // VipAttributeType is tested as a bit flag, so only changes that include the Level bit
        // rebuild the rows, and only while the panel is open.
        if (!_openClosePanel.IsOpened || (vipChangedType & VipMgr.VipAttributeType.Level) == 0)
            return;

        UpdateRewardsInfo();
    }

    void UpdateCanGetRewardState()
    {
        VipWelfareMgr mgr = GameManager.Instance.VipWelfareMgr;

        // The claim button follows CanGetReward and the claimed marker follows IsGotReward, each
        // read fresh from the manager.
        btnGetReward.isEnabled = mgr.CanGetReward;
        gettedReward.SetActive(mgr.IsGotReward);
    }

    void OnGetRewardClick()
    {
        // This only sends the request; the display changes when the manager raises the events
        // subscribed in Awake.
        GameManager.Instance.VipWelfareMgr.RequestVipWelfareReward();
    }

    void OnOpenRecharge()
    {
        // Closes this panel only when the recharge alert reports that it opened.
        if(AlertMgr.Instance.OpenRechargeSoul())
            ClosePanel();
    }

    public void ClosePanel()
    {
        // Closing goes through the scene's MainSceneUIManager and does nothing when there is none.
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.VipWelfarePanel);
        }
    }

}
