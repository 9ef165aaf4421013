/*
 * Lists the CampVo entries of one main/sub group in a recycled scroll list. UIWrapContent reports
 * its item transforms through OnInitItemList and OnAddItem, which collect the CampExchangeVoItem
 * components. It asks for content through OnUpdateItem, which maps a recycled slot to a data row.
 * Init stores the group keys, sizes the wrap list to the entry count and shows the first entry's
 * time range. UpdateInfo refreshes a single visible item found by its Id.
 */
using System.Collections.Generic;

using UnityEngine;

public class CampMultipleExchangePanel : CampBasePanel
{
    public UIWrapContent wrapCamp;
    public UIScrollView scrollView;
    public UILabel labelTime;

    /// <summary>
    /// This list is indexed by wrapIndex, so its order must match wrapCamp.ItemList; OnInitItemList
    /// rebuilds it in that order.
    /// </summary>
    private List<CampBaseItem> _exchangeItemList = new List<CampBaseItem>();

    void Awake()
    {
        if (wrapCamp == null || scrollView == null || labelTime == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CampMultipleExchangePanel component not bind!");
            }
        }

        _openClosePanel = GetComponent<OpenClosePanel>();

        wrapCamp.onInitializeItem += OnUpdateItem;
        wrapCamp.OnInitItemList += OnInitItemList;
        wrapCamp.OnAddItemEvent += OnAddItem;
    }

    void OnDestroy()
    {
        if (wrapCamp != null)
        {
            wrapCamp.onInitializeItem -= OnUpdateItem;
            wrapCamp.OnInitItemList -= OnInitItemList;
            wrapCamp.OnAddItemEvent -= OnAddItem;
        }
    }

    private void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        // While the panel is not open, no data lookup happens with group keys from a previous or
        // unset Init.
        if (!_openClosePanel.IsOpened)
        {
            return;
        }

        List<CampVo> voList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        // wrapIndex picks the recycled slot and realIndex the data row, so with 4 slots, data row
        // 6 may be drawn into slot 2.
        _exchangeItemList[wrapIndex].Init(voList[realIndex]);
    }

    public override void UpdateInfo(CampVo info)
    {
        // Only an item currently holding that Id is refreshed; an entry shown in no slot gets its
        // data at the next OnUpdateItem.
        CampBaseItem item = FindCampItem(info.Id);
        if (item != null)
        {
            item.UpdateInfo(info);
        }
    }

    public override CampBaseItem FindCampItem(int id)
    {
        for (int i = 0; i < _exchangeItemList.Count; i++)
        {
            CampBaseItem item = _exchangeItemList[i];
            if (item.Id == id)
            {
                return item;
            }
        }
        return null;
    }

    private void OnInitItemList()
    {
        _exchangeItemList.Clear();
        List<Transform> transList = wrapCamp.ItemList;
        for (int i = 0; i < transList.Count; i++)
        {
            Transform t = transList[i];
            CampExchangeVoItem item = t.GetComponent<CampExchangeVoItem>();
            _exchangeItemList.Add(item);
        }
    }

    private void OnAddItem(Transform item)
    {
        CampExchangeVoItem newItem = item.GetComponent<CampExchangeVoItem>();
        _exchangeItemList.Add(newItem);
    }

    public override CampSubPanelType SubPanelType { get { return CampSubPanelType.MultipleExchange; } }

    public override void Init(int mainGroup, int subGroup)
    {
        _mainGroup = mainGroup;
        _subGroup = subGroup;

        List<CampVo> voList = Singleton<GameManager>.Instance.CampMgr.GetCampVoList(_mainGroup, _subGroup);
        int count = voList.Count;
        // When MaxIndex already equals count - 1 (e.g. 5 entries with MaxIndex 4),
        // ForceUpdateItemList is called instead of assigning MaxIndex; an empty list gives -1.
        if (wrapCamp.MaxIndex == count - 1)
        {
            wrapCamp.ForceUpdateItemList();
        }
        else
        {
            wrapCamp.MaxIndex = count - 1;
        }
        scrollView.ResetPosition();

        // The time label keeps its previous text when the group has no entries.
        if (voList.Count > 0)
        {
            CampVo campVo = voList[0];
            if (campVo.StartTime == 0)
            {
                labelTime.text = string.Format(LanUtil.GetLanStr(129506), LanUtil.GetLanStr(129502));
            }
            else
            {
                string start = StringBuilderExtension.GetTimeFormat1(campVo.StartTime);
                string end = StringBuilderExtension.GetTimeFormat1(campVo.OverTime);
                labelTime.text = string.Format(LanUtil.GetLanStr(129503), start, end);
            }
        }
    }
}
