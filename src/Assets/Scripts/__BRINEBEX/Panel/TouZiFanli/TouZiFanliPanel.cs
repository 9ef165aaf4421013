/*
 * Shows a recycled list of reward rows built from the manager's RechrageTouZiInfoList, a button to
 * invest, and a countdown label. Opening the panel rebuilds the list and sets the countdown
 * label's visibility. After that, the manager's tick event keeps the countdown text current, and
 * its change events refresh the button and the matching row. Investing checks eligibility first
 * and offers the soul recharge dialog when the check reports SoulNotEnough. Reward items announced
 * by the camp manager are shown in the reward panel while this tab is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class TouZiFanliPanel : CampSpecialBasePanel
{
    public UIButton rechargeButton;

    public UILabel timeLabel;

    public UIScrollView scrollView;

    public UIWrapContent wrapRechagreWelfareList;
    private List<RechargeRewardItem> _rechargeRewardItemList = new List<RechargeRewardItem>();
    void Awake()
    {
        if (rechargeButton == null || wrapRechagreWelfareList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeWelfarePanel not bind properly!");
            }
            // Without the button or the wrap content, nothing is subscribed. OnDestroy still runs
            // its removals, which have no effect for handlers that were never added.
            return;
        }

        EventDelegate.Add(rechargeButton.onClick, OnClickRecharge);

        // The open handler rebuilds the list each time the panel starts opening.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.RechargeWelfareMgr.OnReChrageChangeEvent += OnGetReward;
        gameMgr.RechargeWelfareMgr.touZiFanLiChageTimeLabel += checkTimeLabel;
        wrapRechagreWelfareList.onInitializeItem += OnUpdateItem;
        wrapRechagreWelfareList.OnInitItemList += OnInitItemList;
        wrapRechagreWelfareList.OnAddItemEvent += OnAddItem;
        gameMgr.RechargeWelfareMgr.touziFanLiTickEvent += OnTick;

        CampMgr campMgr = Singleton<GameManager>.Instance.CampMgr;
        campMgr.OnActivityRewardItemsEvent += ShowReward;
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.RechargeWelfareMgr.OnReChrageChangeEvent -= OnGetReward;
            gameMgr.RechargeWelfareMgr.touZiFanLiChageTimeLabel -= checkTimeLabel;
            gameMgr.RechargeWelfareMgr.touziFanLiTickEvent -= OnTick;

            CampMgr campMgr = gameMgr.CampMgr;
            campMgr.OnActivityRewardItemsEvent -= ShowReward;
        }

        if (wrapRechagreWelfareList != null)
        {
            wrapRechagreWelfareList.onInitializeItem -= OnUpdateItem;
            wrapRechagreWelfareList.OnInitItemList -= OnInitItemList;
            wrapRechagreWelfareList.OnAddItemEvent -= OnAddItem;
        }
    }
    public override CampSubPanelType SubPanelType
    {
        // Reports touzifanli as this panel's sub panel type.
        get { return CampSubPanelType.touzifanli; }
    }
    private void OnOpenStart(object param)
    {
        initList();
        checkTimeLabel();
    }
    private void checkTimeLabel() 
    {
        // The label is shown only while EffectTouziLeftTime is positive; zero or a negative value
        // hides it. Its text is written only by OnTick.
        if (Singleton<GameManager>.Instance.RechargeWelfareMgr.EffectTouziLeftTime<=0)
        {
            timeLabel.gameObject.SetActive(false);
        }
        else 
        {
            timeLabel.gameObject.SetActive(true);
        }
    
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened) return;

        List<RechargeWelfareInfo> rechrage = Singleton<GameManager>.Instance.RechargeWelfareMgr.RechrageTouZiInfoList; 
        // realIndex picks the info entry, and only its Id is passed to the row at wrapIndex.
        int moneyId = rechrage[realIndex].Id;
        _rechargeRewardItemList[wrapIndex].UpdateInfo(moneyId, CampEntranceType.touzifanli);
    }

    void OnTick()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (!_openClosePanel.IsOpened) return;
        // After investing, the countdown is always hidden, however much time is left.
        if (gameMgr.RechargeWelfareMgr.IsTouZiRecharge)
        {
            timeLabel.gameObject.SetActive(false);
            return;
        }
        if (gameMgr.RechargeWelfareMgr.EffectTouziLeftTime <= 0)
        {
            timeLabel.gameObject.SetActive(false);
        }
        else 
        {
            timeLabel.gameObject.SetActive(true);
            // The left time is formatted with TimeToString4 into a localized template on every
            // tick while the panel is open.
            timeLabel.text = string.Format(LanUtil.GetLanStr(101325), StringBuilderExtension.TimeToString4(gameMgr.RechargeWelfareMgr.EffectTouziLeftTime));
        }
    }
    private void OnInitItemList()
    {
        _rechargeRewardItemList.Clear();

        List<Transform> itemList = wrapRechagreWelfareList.ItemList;
        for (int index = 0; index < itemList.Count; index++)
        {
            Transform itemTransform = itemList[index];
            RechargeRewardItem item = itemTransform.GetComponent<RechargeRewardItem>();
            // Rows are kept in the wrap content's order so OnUpdateItem can index them by
            // wrapIndex.
            _rechargeRewardItemList.Add(item);
        }
    }

    private void OnAddItem(Transform item)
    {
        RechargeRewardItem rechargeRewardItem = item.GetComponent<RechargeRewardItem>();
        _rechargeRewardItemList.Add(rechargeRewardItem);
    }
    private void initList() 
    {
        List<RechargeWelfareInfo> rechargeInfoList = Singleton<GameManager>.Instance.RechargeWelfareMgr.RechrageTouZiInfoList;
        // The invest button is hidden once IsTouZiRecharge is set, even when the info list is
        // null.
        rechargeButton.gameObject.SetActive(!Singleton<GameManager>.Instance.RechargeWelfareMgr.IsTouZiRecharge);
        if (rechargeInfoList != null)
        {
            UpdateRechargeRewardListInfo(rechargeInfoList);
        }
    }
    private void UpdateRechargeRewardListInfo(List<RechargeWelfareInfo> rechargeInfoList)
    {
        int totalCount = rechargeInfoList.Count;
        // The same count keeps MaxIndex and forces a refresh of the visible rows. A different
        // count resizes the list, so 6 entries set MaxIndex to 5. The scroll position is reset
        // either way.
        if (wrapRechagreWelfareList.MaxIndex == totalCount - 1)
        {
            wrapRechagreWelfareList.ForceUpdateItemList();
        }
        else
        {
            wrapRechagreWelfareList.MaxIndex = totalCount - 1;
        }
        scrollView.ResetPosition();
    }
    void OnClickRecharge()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        TouZiResult result = Singleton<GameManager>.Instance.RechargeWelfareMgr.CheckIsCanTouZi();
        // Only SoulNotEnough and Success are acted on; any other result does nothing here.
        if (result == TouZiResult.SoulNotEnough)
        {
            alertMgr.OpenYesOrNoPanel(LanUtil.GetLanStr(101493), OnRechargeCallBack);
        }
        else if (result == TouZiResult.Success)
        {
            Singleton<GameManager>.Instance.RechargeWelfareMgr.ReqTouZi();
        }
    }
    private void OnRechargeCallBack(bool yesOrNo)
    {
        if (!yesOrNo) return;
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(0, true);
    }
    void OnGetReward(int id)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        List<RechargeRewardItem> moneyItems = _rechargeRewardItemList;
        rechargeButton.gameObject.SetActive(!gameMgr.RechargeWelfareMgr.IsTouZiRecharge);
        int count = moneyItems.Count;
        for (int i = 0; i < count; i++)
        {
            // Only the first row whose Id matches the changed id is refreshed. If no row's Id
            // matches, only the button visibility changes.
            if (_rechargeRewardItemList[i].Id == id)
            {

                _rechargeRewardItemList[i].UpdateInfo(id, CampEntranceType.touzifanli);
                break;
            }
        }

    }

    private void ShowReward()
    {
        if (!_openClosePanel.IsOpened) return;

        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The reward list is passed only when OpenPanel reports success. It comes from
        // CampSpecialMgr, not from the CampMgr that raised the event.
        bool result = uiMgr.OpenPanel(PanelType.RewardPanel, false);
        if (result)
        {
            List<ItemInfo> rewardInfos = Singleton<GameManager>.Instance.CampSpecialMgr.RewardItems;
            RewardPanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel).GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(rewardInfos);
        }
    }
}
