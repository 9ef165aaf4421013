/*
 * Shows the entries of one recharge activity in a scrolling list, in either a timed-exchange mode
 * or an accumulated-recharge mode chosen from the parameter passed when the panel opens. Awake
 * hooks up the wrap content's row callbacks and the CampSpecialMgr events, and OnDestroy removes
 * the same handlers. Opening the panel runs SetStateInfo and then Init. Init sizes the wrap
 * content, takes the dates from the entry with the largest Numerator and, in recharge mode, also
 * the charged amount. Later manager events re-run Init, update one bound row, show rewards, tick
 * the countdown or offer to close, and most handlers return early while the panel is not opened.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class LimitChargePanel : CampBasePanel
{
    public UILabel beginTimeLab;
    public UILabel overTimeLab;
    public UILabel leftTimeLab;
    public UILabel chargedLab;                    //已充值
    public UILabel titleLab;  //top title; 限时兑换 or 累积返利
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;
    public UIButton homeBtn;

    public UISprite imgSprite;  //上部图片
    /// <summary>
    /// Sprite names for imgSprite: imgLimitCharge is used in LimitCharge mode and imgRechargeLimit
    /// in every other mode.
    /// </summary>
    public string imgLimitCharge;
    public string imgRechargeLimit;

    //用于显示的CampItem节点
    private List<CampBaseItem> _campItemList = new List<CampBaseItem>();


    private void Awake()
    {
        // Missing bindings are only logged, and only when Global.DEBUG is set; execution continues
        // either way.
        if (beginTimeLab == null || overTimeLab == null || leftTimeLab == null
            || wrapCamp == null || scrollView == null || homeBtn == null
            || chargedLab == null || titleLab == null || imgSprite == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("LimitChargePanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        // The open-start event passes the entrance parameter to OnPanelOpenStart.
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        // The wrap content calls OnInitItemList and OnAddItem to build the row cache, and
        // OnUpdateItem to bind data to a row as it scrolls.
        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;

        CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campMgr.TickEvent += SetLeftTime;
        campMgr.OnActivityRewardItemsEvent += OnReceiveReward;
        campMgr.SingleCampVoChangedEvent += UpdateInfo;
        campMgr.OnDeleteActivityEvent += CloseCurPanel;
        campMgr.OnActivitiesChangeEvent += RefreshInfo;
        campMgr.OnRewardFailEvent += OpenFailTips;

        EventDelegate.Add(homeBtn.onClick, OnOpenMainPanel);
    }


    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        // The GameManager singleton may already be gone during teardown, so the manager
        // unsubscriptions are skipped then; the handlers removed here must match those added in
        // Awake.
        if (gameMgr != null)
        {
            gameMgr.CampSpecialMgr.TickEvent -= SetLeftTime;
            gameMgr.CampSpecialMgr.OnActivityRewardItemsEvent -= OnReceiveReward;
            gameMgr.CampSpecialMgr.SingleCampVoChangedEvent -= UpdateInfo;
            gameMgr.CampSpecialMgr.OnDeleteActivityEvent -= CloseCurPanel;
            gameMgr.CampSpecialMgr.OnActivitiesChangeEvent -= RefreshInfo;
            gameMgr.CampSpecialMgr.OnRewardFailEvent -= OpenFailTips;
        }

        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelOpenStart;
        }

        if (wrapCamp != null)
        {
            wrapCamp.onInitializeItem -= OnUpdateItem;
            wrapCamp.OnInitItemList -= OnInitItemList;
            wrapCamp.OnAddItemEvent -= OnAddItem;
        }
    }


    private void OnPanelOpenStart(object param)
    {
        // Only the low 16 bits of the int parameter select the entrance type, so 0x00020003 gives
        // 3 and the upper bits are ignored.
        CampEntranceType campEntranceType = (CampEntranceType)((int)param & 0xFFFF);

        bool isLimitCharge = campEntranceType == CampEntranceType.LimitCharge;
        SetStateInfo(isLimitCharge);

        Init(campEntranceType);
    }


    /// <summary>
    /// true means LimitCharge mode: the countdown label is shown, the charged label hidden, and
    /// imgLimitCharge with text 101307 is used. false swaps both labels and uses imgRechargeLimit
    /// with text 101306.
    /// </summary>
    private void SetStateInfo(bool state)
    {
        leftTimeLab.gameObject.SetActive(state);
        chargedLab.gameObject.SetActive(!state);

        string imageName = imgRechargeLimit;
        string title = LanUtil.GetLanStr(101306);

        if (state)
        {
            imageName = imgLimitCharge;
            title = LanUtil.GetLanStr(101307);
        }

        imgSprite.spriteName = imageName;
        titleLab.text = title;
    }


    public override void Init(CampEntranceType entranceType)
    {
        _entranceType = entranceType;

        List<CampVoExtend> campVoList = GetInfoList();

        // Setting MaxIndex to its current value would not rebuild the rows, so the list is
        // force-refreshed instead; an empty list gives a MaxIndex of -1.
        if (wrapCamp.MaxIndex == campVoList.Count - 1)   //已设置相同值时，也需要强制刷新
        {
            wrapCamp.ForceUpdateItemList();
        }
        else
        {
            wrapCamp.MaxIndex = campVoList.Count - 1;
        }

        scrollView.ResetPosition();

        // Picks the entry with the largest Numerator for the dates and the charged amount. Ties
        // keep the earlier entry, and if no Numerator is above 0 the first entry is used. For
        // example, Numerators 0, 500, 300 pick the second entry.
        if (campVoList.Count > 0)
        {
            int num = 0;
            CampVoExtend campVo = campVoList[0];

            for (int i = 0; i < campVoList.Count; ++i)
            {
                if (campVoList[i].Numerator > num)
                {
                   campVo = campVoList[i];
                   num = campVo.Numerator;
                }
            }

            beginTimeLab.text = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
            overTimeLab.text = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);

            if (_entranceType == CampEntranceType.RechargeLimit)
            {
                SetPriceLabel(campVo);
            }
        }
    }


    private void SetPriceLabel(CampVoExtend campVo)
    {
        //充值银两，单位为银两
        float rechargeGold = campVo.Numerator / 100.0f;
        // Numerator is counted in hundredths: 12345 becomes 123.45, rounded to two decimals for
        // string 129511.
        chargedLab.text = string.Format(LanUtil.GetLanStr(129511), MathUtil.Round(rechargeGold, 2));
    }

    #region Get CampInfos

    /// <summary>
    /// Only the list stored in the first entry of the manager's dictionary is shown; First() throws
    /// on an empty dictionary.
    /// </summary>
    private List<CampVoExtend> GetInfoList()
    {
        Dictionary<int , List<CampVoExtend>> dataDic = Singleton<GameManager>.Instance.CampSpecialMgr.GetInfoDicByEntranceType(_entranceType);
        return dataDic.First().Value;
    }

    #endregion


    /// <summary>
    /// Only updates an entry that is currently bound to a pooled row. Entries scrolled out of view
    /// are skipped and get fresh data when OnUpdateItem binds them again.
    /// </summary>
    public void UpdateInfo(CampVoExtend info)
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        CampBaseItem item = FindCampItem(info.Id);

        if (item != null)
        {
            if (_entranceType == CampEntranceType.RechargeLimit)
            {
                SetPriceLabel(info);
            }

            if (Global.LOG)
            {
                Debug.Log(string.Format("update item, itemId = {0}", info.Id));
            }

            item.UpdateInfo(info);
        }
    }


    /// <summary>
    /// Handler for the manager's activity-list change; it rebuilds the whole view through Init with
    /// the stored entrance type.
    /// </summary>
    private void RefreshInfo()
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        Init(_entranceType);  //刷新当前界面显示的内容
    }


    /// <summary>
    /// Fills the reward panel from CampSpecialMgr.RewardItems only when OpenPanel reports success.
    /// </summary>
    private void OnReceiveReward()
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        UIManager uiMgr = Singleton<UIManager>.Instance;

        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            List<ItemInfo> itemList = Singleton<GameManager>.Instance.CampSpecialMgr.RewardItems;
            RewardPanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel).GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(itemList);
        }
    }


    /// <summary>
    /// Unlike the other manager handlers, this one runs even while the panel is closed.
    /// </summary>
    private void OpenFailTips()
    {
        Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101303));
    }


    #region wrapContent
    
    /// <summary>
    /// Linear scan over the pooled rows that returns the first row whose Id matches, or null.
    /// </summary>
    public override CampBaseItem FindCampItem(int id)
    {
        for (int i = 0; i < _campItemList.Count; ++i)
        {
            CampBaseItem item = _campItemList[i];

            if (item.Id == id)
            {
                return item;
            }
        }

        return null;
    }


    /// <summary>
    /// wrapIndex selects the pooled row and realIndex the data entry; the list is fetched again on
    /// each call, so the row always reflects the manager's current data.
    /// </summary>
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        List<CampVoExtend> campVoList = GetInfoList();

        _campItemList[wrapIndex].Init(campVoList[realIndex]);
    }


    /// <summary>
    /// Rebuilds the row cache in the order of wrapCamp.ItemList, so a wrapIndex points to the same
    /// position here.
    /// </summary>
    private void OnInitItemList()
    {
        _campItemList.Clear();

        List<Transform> itemList = wrapCamp.ItemList;
        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform tf = itemList[i];
            LimitChargeVoItem item = tf.GetComponent<LimitChargeVoItem>();
            _campItemList.Add(item);
        }
    }


    /// <summary>
    /// Rows that the wrap content adds later are appended to the cache.
    /// </summary>
    private void OnAddItem(Transform item)
    {
        LimitChargeVoItem campItem = item.GetComponent<LimitChargeVoItem>();
        _campItemList.Add(campItem);
    }


    #endregion

    /// <summary>
    /// The home button closes this panel through the main scene UI manager, if that manager exists
    /// in the scene.
    /// </summary>
    private void OnOpenMainPanel()
    {
        MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;

        if (mainUIMgr != null)
        {
            mainUIMgr.ClosePanel(PanelType.LimitChargePanel);
        }
    }

    /// <summary>
    /// Tick handler that runs only in LimitCharge mode while the panel is open. An OverTimeLeft of
    /// 0 shows the ended text 101308; any other value is formatted into 101310.
    /// </summary>
    private void SetLeftTime()
    {
        if (_openClosePanel.IsOpened == false || _entranceType != CampEntranceType.LimitCharge)
        {
            return;
        }

        MainCampExtend mainCampVo = Singleton<GameManager>.Instance.CampSpecialMgr.FindMainCampByEntranceType(_entranceType);

        if (mainCampVo == null)
        {
            return;
        }

        string timeStr = LanUtil.GetLanStr(101308);     //"活动剩余时间: 结束"

        if (mainCampVo.OverTimeLeft != 0)
        {
            string timeText = StringBuilderExtension.TimeToString2(mainCampVo.OverTimeLeft);
            timeStr = string.Format(LanUtil.GetLanStr(101310), timeText);     //"活动剩余时间: {0}"
        }

        leftTimeLab.text = timeStr;
    }

    /// <summary>
    /// Only deletions of RechargeLimit or LimitCharge activities raise the prompt. ClosePanel is
    /// the alert callback and closes the panel only when it receives true.
    /// </summary>
    private void CloseCurPanel(CampTypeExtend type)
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        if (type == CampTypeExtend.RechargeLimit || type == CampTypeExtend.LimitCharge)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101311), ClosePanel);  //"该活动时间已过时，注意查看下一个活动的开服时间～"
        }
    }

    private void ClosePanel(bool yesorNo)
    {
        if (yesorNo)
        {
            _openClosePanel.ClosePanel();
        }
    }
}
