/*
 * Drives a recharge-days activity panel. When the panel opens, it reads that entrance type's
 * activity entries, grouped by sub group, from the camp manager. It then sizes a recycled wrap
 * list to those groups and fills a price label grid from the first group. It also shows the start
 * and end times and the largest charged amount. Awake subscribes to the panel's open event, the
 * wrap content callbacks and the manager's events, and OnDestroy removes them; the manager
 * handlers do nothing until the panel is opened.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class RechargeDaysGoldPanel : CampBasePanel
{
    public UILabel beginTimeLab;
    public UILabel overTimeLab;
    public UILabel chargedLab;                    //已充值
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;
    public UIButton homeBtn;

    public UIScrollView priceScrollView;
    public UIGrid pricegridReward;
    public UILabel priceLabTemple;

    /// <summary>
    /// One row component per pooled wrap item, looked up by wrapIndex in OnUpdateItem;
    /// OnInitItemList rebuilds it and OnAddItem appends to it.
    /// </summary>
    private List<RechargeDaysGoldVoPanel> _campItemList = new List<RechargeDaysGoldVoPanel>();
    /// <summary>
    /// Reusable label pool, seeded in Awake from labels already under the price grid and grown with
    /// clones by GetPriceLab.
    /// </summary>
    private List<UILabel> _priceLabList = new List<UILabel>();
    private List<string> _priceList = new List<string>();

    private void Awake()
    {
        // Missing bindings are only logged in debug builds, and setup still continues.
        if (beginTimeLab == null || overTimeLab == null
            || wrapCamp == null || scrollView == null || homeBtn == null
            || chargedLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeDaysGoldPanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;

        CampSpecialMgr campMgr = Singleton<GameManager>.Instance.CampSpecialMgr;
        campMgr.OnActivityRewardItemsEvent += ReceiveReward;
        campMgr.SingleCampVoChangedEvent += UpdateInfo;
        campMgr.OnDeleteActivityEvent += CloseCurPanel;


        pricegridReward.GetComponentsInChildren(_priceLabList);

        EventDelegate.Add(homeBtn.onClick, OnOpenMainPanel);
    }


    private void OnDestroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;

        if (gameMgr != null)
        {
            gameMgr.CampSpecialMgr.OnActivityRewardItemsEvent -= ReceiveReward;
            gameMgr.CampSpecialMgr.SingleCampVoChangedEvent -= UpdateInfo;
            gameMgr.CampSpecialMgr.OnDeleteActivityEvent -= CloseCurPanel;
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
        // Only the low 16 bits of the open parameter give the entrance type, so 0x00020003 yields
        // type value 3.
        CampEntranceType campEntranceType = (CampEntranceType)(((int)param) & 0xFFFF);
        Init(campEntranceType);
    }


    #region wrapContent

    /// <summary>
    /// realIndex, which runs from 0 to MaxIndex, is used as a sub group key in the dictionary
    /// lookup.
    /// </summary>
    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // Callbacks arriving before the panel is opened are ignored, since _entranceType is set by
        // Init on open.
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        Dictionary<int, List<CampVoExtend>> campDataList = Singleton<GameManager>.Instance.CampSpecialMgr.GetInfoDicByEntranceType(_entranceType);

        _campItemList[wrapIndex].Init(campDataList[realIndex]);
    }


    private void OnInitItemList()
    {
        _campItemList.Clear();

        List<Transform> itemList = wrapCamp.ItemList;
        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform tf = itemList[i];
            RechargeDaysGoldVoPanel item = tf.GetComponent<RechargeDaysGoldVoPanel>();
            _campItemList.Add(item);
        }
    }


    private void OnAddItem(Transform item)
    {
        RechargeDaysGoldVoPanel campItem = item.GetComponent<RechargeDaysGoldVoPanel>();
        _campItemList.Add(campItem);
    }


    #endregion


    public override void Init(CampEntranceType entranceType)
    {
        _entranceType = entranceType;

        Dictionary<int, List<CampVoExtend>> campVoList = Singleton<GameManager>.Instance.CampSpecialMgr.GetInfoDicByEntranceType(_entranceType);

        if (wrapCamp.MaxIndex == campVoList.Count - 1)   //已设置相同值时，也需要强制刷新
        {
            wrapCamp.ForceUpdateItemList();
        }
        else
        {
            // MaxIndex is the last real index, so 5 sub groups give 4 and an empty dictionary
            // gives -1.
            wrapCamp.MaxIndex = campVoList.Count - 1;
        }

        scrollView.ResetPosition();

        if (campVoList.Count > 0)
        {
            // The price grid uses the first group in dictionary enumeration order, and both time
            // labels come from that group's first entry.
            SetPriceGrid(campVoList, campVoList.First().Key);
            List<CampVoExtend> item = campVoList.First().Value;
            CampVoExtend campVo = item[0];

            beginTimeLab.text = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
            overTimeLab.text = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);


            // Finds the entry with the largest Numerator across all groups, keeping the earliest
            // on ties. If no Numerator is above 0, the first entry of the first group is shown.
            int num = 0;
            foreach (List<CampVoExtend> campList in campVoList.Values)
            {
                for (int i = 0; i < campList.Count; ++i)
                {
                    if (campList[i].Numerator > num)
                    {
                        campVo = campList[i];
                        num = campList[i].Numerator;
                    }
                }
            }

            SetChargeCount(campVo);
        }
    }

    private void SetChargeCount(CampVoExtend campVo)
    {
        //充值银两，单位为银两
        float rechargeGold = campVo.Numerator / 100.0f;
        // Numerator is in hundredths, so 12345 becomes 123.45, which is rounded to two places and
        // put into localized string 801045.
        chargedLab.text = string.Format(LanUtil.GetLanStr(801045), MathUtil.Round(rechargeGold, 2));
    }

    private void UpdateInfo(CampVoExtend info)
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        // The charged label changes only when FindCampItem finds the changed entry's id, and it
        // then shows that entry's own amount. Every row still receives the update.
        CampBaseItem item = FindCampItem(info.Id);

        if (item != null)
        {
            SetChargeCount(info);
        }

        for (int i = 0; i < _campItemList.Count; i++)
        {
            _campItemList[i].UpdateInfo(info);
        }
    }

    private void SetPriceGrid(Dictionary<int, List<CampVoExtend>> campVoList, int subGroup)
    {
        int index = 0;
        _priceList.Clear();

        List<CampVoExtend> campPriceVoList = campVoList[subGroup];
        for (int i = 0; i < campPriceVoList.Count; i++)
        {
            _priceList.Add(campPriceVoList[i].Describe);
        }


        // index carries over into the next loop, so pooled labels beyond the price count are
        // hidden. With 3 prices and 5 labels, labels 0–2 show and 3–4 hide.
        for (; index < _priceList.Count; ++index)
        {
            UILabel priceLab = GetPriceLab(index);

            priceLab.text = _priceList[index];
        }

        for (int i = _priceLabList.Count; index < i; ++index)
        {
            _priceLabList[index].gameObject.SetActive(false);
        }

        // The grid is repositioned after the show and hide changes so its layout matches the
        // active labels.
        pricegridReward.Reposition();
        priceScrollView.ResetPosition();
    }

    private UILabel GetPriceLab(int index)
    {
        UILabel rewardLab = null;

        if (index < _priceLabList.Count)
        {
            rewardLab = _priceLabList[index];
        }
        else
        {
            Transform tf = priceLabTemple.transform;
            // The clone copies the template's world position and rotation and joins its parent.
            // localScale is set again after reparenting.
            rewardLab = (UILabel)GameObject.Instantiate(priceLabTemple, tf.position, tf.rotation);
            rewardLab.transform.parent = tf.parent;
            rewardLab.transform.localScale = tf.localScale;

            _priceLabList.Add(rewardLab);
        }

        // Reactivates reused labels that an earlier call may have hidden.
        rewardLab.gameObject.SetActive(true);

        return rewardLab;
    }

    private void ReceiveReward()
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        UIManager uiMgr = Singleton<UIManager>.Instance;

        // The reward list is filled from the manager's RewardItems only if OpenPanel reports
        // success.
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            List<ItemInfo> itemList = Singleton<GameManager>.Instance.CampSpecialMgr.RewardItems;
            RewardPanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel).GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(itemList);
        }
    }

    private void OnOpenMainPanel()
    {
        MainSceneUIManager mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;

        if (mainUIMgr != null)
        {
            // The home button closes this panel through the main scene UI manager, and does
            // nothing when that manager is absent.
            mainUIMgr.ClosePanel(PanelType.RechargeDaysGoldPanel);
        }
    }

    private void CloseCurPanel(CampTypeExtend type)
    {
        if (_openClosePanel.IsOpened == false)
        {
            return;
        }

        // Only deletion of this activity type prompts the user; ClosePanel runs as the dialog's
        // answer callback.
        if (type == CampTypeExtend.RechargeDaysGold)
        {
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(101311), ClosePanel);  //"该活动时间已过时，注意查看下一个活动的开服时间～"
        }
    }

    private void ClosePanel(bool yesorNo)
    {
        // The panel closes only on the confirming answer.
        if (yesorNo)
        {
            _openClosePanel.ClosePanel();
        }
    }
}
