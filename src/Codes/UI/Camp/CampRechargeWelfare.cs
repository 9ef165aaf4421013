/*
 * A camp sub-panel listing recharge welfare rewards in a recycled scroll list, with two digit
 * sprites for LeijiDay, a countdown label and a recharge button. Awake wires the button, the
 * OpenClosePanel open event, RechargeWelfareMgr's events, the wrap content's item callbacks and
 * CampMgr's reward event, and OnDestroy removes them. Opening refreshes the time label, resizes
 * the list and redraws the digits. The wrap content hands its pooled rows to OnInitItemList and
 * OnAddItem, which cache them in _rechargeRewardItemList by row position, while row data comes
 * from RechrageInfoList by real index. Most handlers return early unless the panel is open.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 充值福利
/// </summary>
public class RechargeWelfarePanel : CampSpecialBasePanel {
    public UIButton rechargeButton;
    public UISprite leijiDaySprOne;
    public UISprite leijiDaySprTwo;
    public UILabel timeLabel;
    public UIScrollView scrollView;
    public UIWrapContent wrapRechagreWelfareList;

    /// <summary>
    /// Row components in the wrap content's ItemList order; OnUpdateItem indexes this by wrapIndex,
    /// so the order must match.
    /// </summary>
    private List<RechargeRewardItem> _rechargeRewardItemList = new List<RechargeRewardItem>();
    public string leijiDaySprName;
    private void Awake() {
        // If either binding is missing, Awake returns before any subscription and logs only in
        // debug builds.
        if (rechargeButton == null ||wrapRechagreWelfareList==null) {
            if (Global.DEBUG)
                Debug.LogError("RechargeWelfarePanel not bind properly!");
            return;
        }
        
        EventDelegate.Add(rechargeButton.onClick, OnClickRecharge);
        // Its IsOpened flag lets the tick, item and reward handlers skip work while the panel is
        // closed.
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        var gameManager = Singleton<GameManager>.Instance;
        gameManager.RechargeWelfareMgr.OnReChrageChangeEvent += OnGetReward;
        gameManager.RechargeWelfareMgr.TickEvent += OnTick;
        gameManager.RechargeWelfareMgr.ChageTimeLabel += checkTimeLabel;
        gameManager.RechargeWelfareMgr.LeijiDayChage += ShowLeijiDay;

        wrapRechagreWelfareList.onInitializeItem += OnUpdateItem;
        wrapRechagreWelfareList.OnInitItemList += OnInitItemList;
        wrapRechagreWelfareList.OnAddItemEvent += OnAddItem;

        var campMgr = Singleton<GameManager>.Instance.CampMgr;
        campMgr.OnActivityRewardItemsEvent += ShowReward;
    }

    private void OnDestroy() {
        if (_openClosePanel != null) {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        var gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null) {
            gameManager.RechargeWelfareMgr.OnReChrageChangeEvent -= OnGetReward;
            gameManager.RechargeWelfareMgr.LeijiDayChage-= ShowLeijiDay;
            gameManager.RechargeWelfareMgr.ChageTimeLabel -= checkTimeLabel;
        }
        gameManager.RechargeWelfareMgr.TickEvent -= OnTick;
        if (wrapRechagreWelfareList != null) {
            wrapRechagreWelfareList.onInitializeItem -= OnUpdateItem;
            wrapRechagreWelfareList.OnInitItemList -= OnInitItemList;
            wrapRechagreWelfareList.OnAddItemEvent -= OnAddItem;
        }
        var campMgr = Singleton<GameManager>.Instance.CampMgr;
        campMgr.OnActivityRewardItemsEvent -= ShowReward;
    }
    public override CampSubPanelType SubPanelType { get { return CampSubPanelType.rechargeWelfare; } }

    /// <summary>
    /// Runs in this order so the final IsRecharge check can override checkTimeLabel and keep the
    /// countdown hidden after recharging.
    /// </summary>
    private void OnOpenStart(object param) {
        checkTimeLabel();
        initList();
        ShowLeijiDay();
        if (Singleton<GameManager>.Instance.RechargeWelfareMgr.IsRecharge) {
            timeLabel.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Splits LeijiDay into tens and units sprites: 27 gives leijiDaySprName plus "2" and plus "7",
    /// and 5 gives "0" and "5". Zero or below shows the "0" sprite and clears the second.
    /// </summary>
    private void ShowLeijiDay() {
        if (Singleton<GameManager>.Instance.RechargeWelfareMgr.LeijiDay > 0) {
            leijiDaySprOne.spriteName = leijiDaySprName + (Singleton<GameManager>.Instance.RechargeWelfareMgr.LeijiDay/10).ToString();
            leijiDaySprTwo.spriteName = leijiDaySprName + (Singleton<GameManager>.Instance.RechargeWelfareMgr.LeijiDay %10).ToString();
        } else {
            leijiDaySprOne.spriteName = leijiDaySprName + "0";
            leijiDaySprTwo.spriteName = string.Empty;
        }
    }

    private void checkTimeLabel() {
        if (Singleton<GameManager>.Instance.RechargeWelfareMgr.EffectLeftTime <= 0) {
            timeLabel.gameObject.SetActive(false);
        } else {
            timeLabel.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// Hidden once recharged or when no time is left; otherwise the text is the localized format
    /// filled with the remaining time.
    /// </summary>
    private void OnTick() {
        var playerGetWelfareMgr = Singleton<GameManager>.Instance.RechargeWelfareMgr;
        if (!_openClosePanel.IsOpened)
            return;

        if (playerGetWelfareMgr.IsRecharge) {
            timeLabel.gameObject.SetActive(false);
            return;
        }
        if (playerGetWelfareMgr.EffectLeftTime <= 0) {
            timeLabel.gameObject.SetActive(false);
        } else {
            timeLabel.gameObject.SetActive(true);
            timeLabel.text = string.Format(LanUtil.GetLanStr(101325), StringBuilderExtension.TimeToString4(playerGetWelfareMgr.EffectLeftTime));
        }
    }

    /// <summary>
    /// wrapIndex picks the pooled row and realIndex the data entry, so a recycled row is rebound to
    /// whichever entry has scrolled into view.
    /// </summary>
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex) {
        if (!_openClosePanel.IsOpened)
            return;
        List<RechargeWelfareInfo> booth = Singleton<GameManager>.Instance.RechargeWelfareMgr.RechrageInfoList;
        _rechargeRewardItemList[wrapIndex].UpdateInfo(booth[realIndex].Id, CampEntranceType.rechargeWelfare);
    }


    /// <summary>
    /// Rebuilds the cache from scratch so rows are not listed twice when the wrap content
    /// reinitialises.
    /// </summary>
    private void OnInitItemList() {
        _rechargeRewardItemList.Clear();
        List<Transform> itemList = wrapRechagreWelfareList.ItemList;
        for (int i = 0; i < itemList.Count; i++) {
            Transform item = itemList[i];
            RechargeRewardItem npcItemRewardInfo = item.GetComponent<RechargeRewardItem>();
            _rechargeRewardItemList.Add(npcItemRewardInfo);
        }
    }

    /// <summary>
    /// Appends rows the wrap content creates later, keeping the cache in step with ItemList.
    /// </summary>
    private void OnAddItem(Transform item) {
        RechargeRewardItem itemSign = item.GetComponent<RechargeRewardItem>();
        _rechargeRewardItemList.Add(itemSign);
    }

    //初始化充值福利列表
    private void initList() {
        List<RechargeWelfareInfo> rechargeInfoList = Singleton<GameManager>.Instance.RechargeWelfareMgr.RechrageInfoList;
        rechargeButton.gameObject.SetActive(!(Singleton<GameManager>.Instance.RechargeWelfareMgr.IsRecharge));
        if(rechargeInfoList!=null)
            UpdateRechargeRewardListInfo(rechargeInfoList);
    }

    /// <summary>
    /// Setting MaxIndex to count - 1 resizes the list, e.g. 5 entries give 4; when the size is
    /// unchanged the rows are forced to redraw instead, so reopening still shows fresh data. The
    /// scroll view then returns to its start.
    /// </summary>
    private void UpdateRechargeRewardListInfo( List<RechargeWelfareInfo> rechargeInfoList ) {
        int count = rechargeInfoList.Count;
        if(wrapRechagreWelfareList.MaxIndex==(count-1))
            wrapRechagreWelfareList.ForceUpdateItemList();
        else
            wrapRechagreWelfareList.MaxIndex=(count-1);
        scrollView.ResetPosition();
    }

    private void OnClickRecharge() {
        //充值提示
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(0, true);
    }

    /// <summary>
    /// Only the first cached row whose Id matches is redrawn; other rows pick up new data through
    /// OnUpdateItem when rebound. The recharge button hides once recharged.
    /// </summary>
    private void OnGetReward(int id) {                                                  //领取奖励后更新列表
        var gameManager = Singleton<GameManager>.Instance;
        var orignal = _rechargeRewardItemList;

        rechargeButton.gameObject.SetActive(!(gameManager.RechargeWelfareMgr.IsRecharge));

        for (int i = 0, count = orignal.Count; i < count; i++) {                      //找到对应index的item刷新
            if (_rechargeRewardItemList[i].Id == id) {
                _rechargeRewardItemList[i].UpdateInfo(id, CampEntranceType.rechargeWelfare);
                break;
            }
        }
    }

    /// <summary>
    /// Acts only while this panel is open, and fills RewardPanel with CampSpecialMgr's reward items
    /// only when OpenPanel reports success.
    /// </summary>
    private void ShowReward() {
        if (!_openClosePanel.IsOpened)
            return;
        var UIManager = Singleton<UIManager>.Instance;
        if (UIManager.OpenPanel(PanelType.RewardPanel, false)) {
            List<ItemInfo> rewardItems = Singleton<GameManager>.Instance.CampSpecialMgr.RewardItems;
            var modePanel = UIManager.GetPanel(PanelType.RewardPanel).GetComponent<RewardPanel>();
            modePanel.UpdateReward(rewardItems);
        }
    }
}
