/*
 * Shows a scrolling list of campaign reward entries, a time-range label and, for Pay, Consume and
 * OldPlayerPay campaigns, a label built from the largest Numerator in the list. The entries come
 * from the campaign manager: by main and sub group when a non-zero sub group was set, otherwise by
 * entrance type, using the list of the first dictionary entry. A UIWrapContent recycles a small
 * pool of row views. OnInitItemList and OnAddItem keep _campItemList aligned with the wrap's
 * transforms, and OnUpdateItem fills the view at wrapIndex with the entry at realIndex. An Init
 * overload must run first, because every lookup reads the group or entrance fields it stores.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class CrushRewardVoPanel : CampBasePanel
{
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;
    public UILabel labelTime;
    public UILabel labelMaxNumerator;
    public UITable desTable;
    public GameObject noteRoot;
    /// <summary>
    /// Pooled row views in the same order as wrapCamp.ItemList, so a wrapIndex from the wrap
    /// indexes it directly. OnInitItemList rebuilds it whole, and OnAddItem grows it one view at a
    /// time.
    /// </summary>
    private List<CampBaseItem> _campItemList = new List<CampBaseItem>();

    private void Awake()
    {
        if (wrapCamp == null || scrollView == null || labelTime == null || desTable == null || noteRoot == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CampRewardPanel component not bind!");
            }
        }
        // Its open state gates OnUpdateItem, so rows are not filled while the panel is closed.
        _openClosePanel = gameObject.GetComponent<OpenClosePanel>();

        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        // The list is fetched again on every callback instead of being cached, so a row shows what
        // the campaign manager holds when that row scrolls into view.
        var infoList = FindInfoList();
        if (infoList != null)
        {
            // realIndex stays below infoList.Count because Init sets the wrap's MaxIndex to Count
            // - 1.
            _campItemList[wrapIndex].Init(infoList[realIndex]);
        }
    }

    private void OnInitItemList()
    {
        _campItemList.Clear();

        var itemList = wrapCamp.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform tf = itemList[i];
            CampRewardVoItem item = tf.GetComponent<CampRewardVoItem>();
            _campItemList.Add(item);
        }
    }

    private void OnAddItem(Transform item)
    {
        CampRewardVoItem campItem = item.GetComponent<CampRewardVoItem>();
        _campItemList.Add(campItem);
    }

    public override void UpdateInfo(CampVo info)
    {
        // Only a pooled view currently bound to this Id is refreshed. If the entry is scrolled out
        // of the pool, FindCampItem returns null and no row is redrawn here.
        CampBaseItem item = FindCampItem(info.Id);
        if (item != null)
        {
            item.Init(info);
        }

        UpdateMaxNumerator(info.Type);
    }

    /// <summary>
    /// Scans only the pooled views, not the whole data list, and returns the first view whose Id
    /// matches, or null.
    /// </summary>
    public override CampBaseItem FindCampItem(int id)
    {
        for (int i = 0; i < _campItemList.Count; i++)
        {
            CampBaseItem item = _campItemList[i];
            if (item.Id == id)
            {
                return item;
            }
        }
        return null;
    }

    public override CampSubPanelType SubPanelType { get { return CampSubPanelType.MultipleReward; } }

    // a sub tab's activities (the camp panel's); the crush panel gives only its entrance
    public override void Init(int mainGroup, int subGroup)
    {
        // A non-zero subGroup makes FindInfoList use the group lookup instead of the entrance
        // type.
        _mainGroup = mainGroup;
        _subGroup = subGroup;
    }

    public override void Init(CampEntranceType entranceType)
    {
        // _subGroup is not reset here, so FindInfoList uses this entrance type only while
        // _subGroup is zero.
        _entranceType = entranceType;
        var list = FindInfoList();
        if (list == null)
        {
            return;
        }
        int maxIndex = list.Count;
        // When the count is unchanged, the visible rows are redrawn in place; otherwise the wrap
        // gets a new MaxIndex. For example, 5 entries give MaxIndex 4, and an empty list gives -1.
        if (wrapCamp.MaxIndex == maxIndex - 1)
        {
            wrapCamp.ForceUpdateItemList();
        }
        else
        {
            wrapCamp.MaxIndex = maxIndex - 1;
        }
        // Returns the scroll view to its start so the refilled list begins at its first entry.
        scrollView.ResetPosition();

        // Time
        if (list.Count > 0)
        {
            CampVo info = list[0];
            // The first entry's times label the whole list. A StartTime of 0 selects a different
            // localized text instead of the start-to-end range.
            if (info.StartTime == 0)
            {
                labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
            }
            else
            {
                string startTime = info.StartTime.GetTimeFormat1();
                string overTime = info.OverTime.GetTimeFormat1();
                labelTime.text = string.Format(LanUtil.GetLanStr(129503), startTime, overTime);
            }
            UpdateMaxNumerator(info.Type);
        }
    }

    private List<CampVo> FindInfoList()
    {
        if (_subGroup != 0)
        {
            return Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        }
        var dict = Singleton<GameManager>.Instance.CampMgr.FindInfoDicByEntranceType(_entranceType);
        if (dict == null)
        {
            return null;
        }
        return dict.First().Value;
    }

    private void UpdateMaxNumerator(CampType type)
    {
        // Any type other than these three hides the label and returns before the note and the
        // table are touched.
        if (type != CampType.Pay && type != CampType.Consume && type != CampType.OldPlayerPay)
        {
            labelMaxNumerator.gameObject.SetActive(false);
            return;
        }
        var list = FindInfoList();
        if (list != null && list.Count > 0)
        {
            CampVo info = list[0];
            labelMaxNumerator.gameObject.SetActive(true);
            string str = info.Type == CampType.Pay || info.Type == CampType.OldPlayerPay ? LanUtil.GetLanStr(129511) : LanUtil.GetLanStr(129512);
            if (type == CampType.Pay || info.Type == CampType.OldPlayerPay)
            {
                // In this branch the largest Numerator is divided by 100 with integer truncation.
                // For example, Numerators 250 and 1999 give a maximum of 1999, shown as 19.
                int maxNumerator = GetMaxNumerator(list) / 100;
                labelMaxNumerator.text = string.Format(str, maxNumerator);
            }
            if (type == CampType.Consume)
            {
                // Consume shows the largest Numerator without scaling.
                int maxNumerator = GetMaxNumerator(list);
                labelMaxNumerator.text = string.Format(str, maxNumerator);
            }
            // The note is shown only when the first entry's Age is 1. The table is repositioned
            // afterwards because toggling the label and the note changes its layout.
            noteRoot.SetActive(info.Age == 1);
            desTable.Reposition();
        }
    }

    /// <summary>
    /// Starts from 0, so an empty list, or one whose values are all zero or negative, yields 0.
    /// </summary>
    static int GetMaxNumerator(List<CampVo> list)
    {
        int campNumerator = 0;
        for (int i = 0; i < list.Count; i++)
        {
            int curNumerator = list[i].Numerator;
            if (curNumerator > campNumerator)
            {
                campNumerator = curNumerator;
            }
        }
        return campNumerator;
    }
}
