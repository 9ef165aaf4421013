/*
 * Drives a recharge-rebate panel that shows a scrolling list of reward rows, a countdown, a
 * two-digit count of accumulated recharge days and a recharge button. Awake hooks the panel to the
 * recharge manager's events, the camp manager's reward event and the wrap content's row-recycling
 * callbacks, and OnDestroy detaches the same handlers. Opening the panel runs OnOpenStart, which
 * refreshes the countdown visibility, the list size and the day digits. The wrap content reuses a
 * small pool of row objects, so the pooled row scripts are kept in a list indexed by wrap index,
 * while data is looked up by real index.
 */
using UnityEngine;
using System.Collections.Generic;
/// <summary>
/// 新的老虎范例
/// </summary>
public class LaofufanliPanel : CampSpecialBasePanel
{
    public override CampSubPanelType SubPanelType
    {
        get
        {
            return CampSubPanelType.laofuFanLi;
        }
    }
    // 充值按钮
    public UIButton rechargeButton;
    // 已充值的天数
    public UISprite leijiDayOne;
    public UISprite leijiDayTwo;
    /// <summary>
    /// Prefix for the digit sprite names; ShowLeijiDay appends one digit to it for each sprite.
    /// </summary>
    public string leijiDayName;
    //倒计时
    public UILabel timeLabel;
    //奖励滚动容器
    public UIScrollView scrollView;

    public UIWrapContent wrapRechagreWelfareList;
    /// <summary>
    /// Pooled row scripts in the same order as the wrap content's items, so position i is the row
    /// the wrap content reports as wrapIndex i.
    /// </summary>
    List<RechargeRewardItem> rechargeRewardItemList = new List<RechargeRewardItem>();
    #region Unity Callback
    void Awake()
    {
        // If either binding is missing, no handlers are attached at all and the panel never reacts
        // to events.
        if (rechargeButton == null || wrapRechagreWelfareList == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("LaofufanliPanel not bind property!");
            }
            return;
        }
        EventDelegate.Add(rechargeButton.onClick, OnClickRecharge);

        _openClosePanel = GetComponent<OpenClosePanel>();
        // The open-start event is what triggers the full refresh in OnOpenStart.
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        GameManager gm = GameManager.Instance;
        gm.RechargeWelfareMgr.OnReChrageChangeEvent += OnGetReward;
        gm.RechargeWelfareMgr.laofuFanLiTickEvent += OnTick;
        gm.RechargeWelfareMgr.laofuFanLiChangeTimeLabel += CheckTimeLabel;
        gm.RechargeWelfareMgr.laofuFanLiLeijiDayChange += ShowLeijiDay;


        wrapRechagreWelfareList.onInitializeItem += OnUpdateItem;
        wrapRechagreWelfareList.OnInitItemList += OnInitItemList;
        wrapRechagreWelfareList.OnAddItemEvent += OnAddItem;

        CampMgr cm = Singleton<GameManager>.Instance.CampMgr;
        cm.OnActivityRewardItemsEvent += ShowReward;

    }
    /// <summary>
    /// Mirrors Awake; the GameManager null check covers teardown when the manager is already gone.
    /// </summary>
    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }

        GameManager gm = GameManager.Instance;
        if (gm != null)
        {
            gm.RechargeWelfareMgr.OnReChrageChangeEvent -= OnGetReward;
            gm.RechargeWelfareMgr.laofuFanLiLeijiDayChange -= ShowLeijiDay;
            gm.RechargeWelfareMgr.laofuFanLiChangeTimeLabel -= CheckTimeLabel;
            gm.RechargeWelfareMgr.laofuFanLiTickEvent -= OnTick;
        }

        if (wrapRechagreWelfareList != null)
        {
            wrapRechagreWelfareList.onInitializeItem -= OnUpdateItem;
            wrapRechagreWelfareList.OnInitItemList -= OnInitItemList;
            wrapRechagreWelfareList.OnAddItemEvent -= OnAddItem;
        }

        CampMgr cm = Singleton<GameManager>.Instance.CampMgr;
        cm.OnActivityRewardItemsEvent -= ShowReward;
    }
    #endregion

    #region RechargeRewardItem Callback
    void OnAddItem(Transform item)
    {
        RechargeRewardItem itemScript = item.GetComponent<RechargeRewardItem>();
        rechargeRewardItemList.Add(itemScript);
    }

    /// <summary>
    /// wrapIndex picks the pooled row and realIndex the data entry, e.g. with five pooled rows
    /// scrolled down, wrapIndex stays in 0..4 while realIndex may be 12. Updates while closed are
    /// skipped because OnOpenStart refreshes the list anyway.
    /// </summary>
    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
            return;
        List<RechargeWelfareInfo> curInfoList = GameManager.Instance.RechargeWelfareMgr.RechargeLaofuInfoList;
        rechargeRewardItemList[wrapIndex].UpdateInfo(curInfoList[realIndex].Id, CampEntranceType.laofufanli);
    }

    void OnInitItemList()
    {
        // Cleared first so that rebuilding after a pool change does not append duplicate rows.
        rechargeRewardItemList.Clear();
        List<Transform> itemList = wrapRechagreWelfareList.ItemList;
        int i = 0, cnt = itemList.Count;
        for (; i < cnt; i++)
        {
            Transform t = itemList[i];
            RechargeRewardItem itemScript = t.GetComponent<RechargeRewardItem>();
            rechargeRewardItemList.Add(itemScript);
        }
    }
    #endregion
    void OnTick()
    {
        GameManager gm = GameManager.Instance;
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Once recharged the countdown is hidden for good, whatever time is left.
        if(gm.RechargeWelfareMgr.IsLaofuRecharge)
        {
            timeLabel.gameObject.SetActive(false);
            return;
        }
        if (gm.RechargeWelfareMgr.EffectLaofuLeftTime <= 0)
        {
            timeLabel.gameObject.SetActive(false);
        }
        else
        {
            //time
            timeLabel.text = string.Format(
                    LanUtil.GetLanStr(101325),
                    StringBuilderExtension.TimeToString4(gm.RechargeWelfareMgr.EffectLaofuLeftTime)
                );
            timeLabel.gameObject.SetActive(true);
        }

    }

    #region MessageHandle
    /// <summary>
    /// Only the visible row whose Id matches is refreshed; if that entry is not currently held by
    /// any pooled row, no row changes.
    /// </summary>
    void OnGetReward(int id)
    {
        GameManager gm = GameManager.Instance;
        List<RechargeRewardItem> curInfoList = rechargeRewardItemList;
        rechargeButton.gameObject.SetActive(!gm.RechargeWelfareMgr.IsLaofuRecharge);

        for (int i = 0, length = curInfoList.Count; i < length; ++i)
        {
            if (rechargeRewardItemList[i].Id == id)
            {
                rechargeRewardItemList[i].UpdateInfo(id, CampEntranceType.laofufanli);
                break;
            }
        }
    }
    #endregion
    /// <summary>
    /// Only toggles visibility; the text itself is written by OnTick.
    /// </summary>
    void CheckTimeLabel()
    {
        if (GameManager.Instance.RechargeWelfareMgr.EffectLaofuLeftTime <= 0)
        {
            timeLabel.gameObject.SetActive(false);
        }
        else
        {
            timeLabel.gameObject.SetActive(true);
        }
    }
    void OnOpenStart(object param)
    {
        CheckTimeLabel();
        initList();

        ShowLeijiDay();
        // CheckTimeLabel looks at remaining time only, so the label is hidden again here when the
        // recharge is already done.
        if(GameManager.Instance.RechargeWelfareMgr.IsLaofuRecharge)
        {
            timeLabel.gameObject.SetActive(false);
        }
    }
    /// <summary>
    ///  change pic  to num
    /// </summary>
    void ShowLeijiDay()
    {
        // Shows two digits: 23 gives prefix+"2" and prefix+"3", 7 gives prefix+"0" and prefix+"7";
        // 123 would give prefix+"12" for the first sprite. Zero or less shows prefix+"0" and a
        // blank second sprite.
        if (GameManager.Instance.RechargeWelfareMgr.LeijiLaofuDay > 0)
        {
            leijiDayOne.spriteName = leijiDayName + (GameManager.Instance.RechargeWelfareMgr.LeijiLaofuDay /10).ToString();
            leijiDayTwo.spriteName = leijiDayName + (GameManager.Instance.RechargeWelfareMgr.LeijiLaofuDay % 10).ToString();
        }
        else
        {
            leijiDayOne.spriteName = leijiDayName + "0";
            leijiDayTwo.spriteName = string.Empty;
        }
    }

    void initList()
    {
        List<RechargeWelfareInfo> infoList = GameManager.Instance.RechargeWelfareMgr.RechargeLaofuInfoList;
        // The button is shown only while no recharge has been made.
        rechargeButton.gameObject.SetActive(!GameManager.Instance.RechargeWelfareMgr.IsLaofuRecharge);


        // A null list leaves the wrap content as it was.
        if (infoList != null)
        {
            UpdateRechargeRewardListInfo(infoList);
        }
    }

    /// <summary>
    /// Update avaliable rewards
    /// </summary>
    /// <param name="rechargeInfoList"></param>
    void UpdateRechargeRewardListInfo(List<RechargeWelfareInfo> rechargeInfoList)
    {
        int count = rechargeInfoList.Count;
        // MaxIndex is the last data index, so six entries give 5 and an empty list gives -1. When
        // the size is unchanged the rows are forced to redraw; otherwise the new MaxIndex is
        // assigned.
        if (wrapRechagreWelfareList.MaxIndex == count - 1)
        {
            wrapRechagreWelfareList.ForceUpdateItemList();
        }
        else
        {
            wrapRechagreWelfareList.MaxIndex = count - 1;
        }
        // Scrolls back to the top after every refresh.
        scrollView.ResetPosition();
    }

    /// <summary>
    /// recharge soul callback
    /// </summary>
    void OnClickRecharge()
    {
        Singleton<AlertMgr>.Instance.OpenRechargeSoul(0, true);
    }

    void ShowReward()
    {
        // Reward events that arrive while this panel is closed are ignored.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UIManager uiManager = UIManager.Instance;
        //弹 reward panel
        if (uiManager.OpenPanel(PanelType.RewardPanel))
        {
            List<ItemInfo> items = GameManager.Instance.CampSpecialMgr.RewardItems;
            RewardPanel rewardPanel = uiManager.GetPanel(PanelType.RewardPanel).GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(items);
        }

    }
}
