/*
 * Builds the sub tab row for one main group. InitTabList gathers that group's CampVo and
 * CampVoExtend rows from BaseCampMgr, fills that many CampSubTabItem children and hides the rest.
 * It clones the first child when it runs short, then sorts the items by sub group and selects one.
 * The selection survives rebuilds through _curGroup unless a reset is asked for or that group is
 * gone, in which case the first row wins. Item clicks pass through OnSelect, which deselects the
 * other items and forwards the event to the owning panel.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CampSubTab : MonoBehaviour
{
    public event Callback<int, int, CampSubPanelType> SelectEvent;

    public UIGrid gridTab;
    public UIScrollView scrollView;

    /// <summary>
    /// Template item cloned when more tabs are needed; Awake takes the first child found, so the
    /// grid needs at least one item.
    /// </summary>
    private CampSubTabItem _defaultTab;
    /// <summary>
    /// All items, re-sorted by Group after each rebuild; cleared items have Group 0 and sort ahead
    /// of used ones.
    /// </summary>
    private List<CampSubTabItem> _tabList;
    /// <summary>
    /// Sub group of the selected tab; 0 means there is no selection to keep.
    /// </summary>
    private int _curGroup;
    /// <summary>
    /// Rows of the latest rebuild, CampVo rows first and then CampVoExtend rows; row i feeds item
    /// i.
    /// </summary>
    private List<BaseCampVo> defaultSubVoList = new List<BaseCampVo>();  
    void Awake()
    {
        if (gridTab == null || scrollView == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampSubTab component not bind! ");
        }

        _tabList = new List<CampSubTabItem>();
        gridTab.GetComponentsInChildren(_tabList);
        for (int i = 0; i < _tabList.Count; ++i)
        {
            CampSubTabItem tab = _tabList[i];
            tab.SelectEvent += OnSelect;
        }
        _defaultTab = _tabList[0];

        // The grid lays out its children in the same Group order as _tabList.
        gridTab.sorting = UIGrid.Sorting.Custom;
        gridTab.onCustomSort += SortTab;
    }

    void OnDestroy()
    {
        for (int i = 0; i < _tabList.Count; ++i)
        {
            _tabList[i].SelectEvent -= OnSelect;
        }

        if (gridTab != null)
        {
            gridTab.onCustomSort -= SortTab;
        }
    }

    private int SortTab(Transform a, Transform b)
    {
        var tabA = a.GetComponent<CampSubTabItem>();
        var tabB = b.GetComponent<CampSubTabItem>();

        return SortTabItem(tabA, tabB);
    }

    private int SortTabItem(CampSubTabItem a, CampSubTabItem b)
    {
        // Ascending by Group, with ties reported as 1 rather than 0; e.g. groups 3, 0, 1 come out
        // as 0, 1, 3.
        if (a.Group < b.Group)
            return -1;
        else
            return 1;
    }

    private void OnSelect(int mainGroup, int group, CampSubPanelType panelType)
    {
        _curGroup = group;

        // Every item whose group differs is switched off; the clicked one keeps its state.
        UnSelectTab(_curGroup);

        if (SelectEvent != null)
            SelectEvent(mainGroup, group, panelType);
    }

    public void Init(int mainGroup, bool isReset = false)
    {
        InitTabList(mainGroup, isReset);
    }

    private void InitTabList(int mainGroup, bool isReset = false)
    {
        BaseCampMgr mainCampMgr = Singleton<GameManager>.Instance.BaseCampMgr;
        BaseMainCamp mainCamp = mainCampMgr.FindMainCampByGroup(mainGroup);

        int length = 0;
        defaultSubVoList.Clear();
        if (mainCamp != null)
        {
            {
                List<CampVo> subVoList = mainCamp.SubTabInfoList;//根据mainGroup 返回subTablist
                if (subVoList != null)
                {
                    for (int i = 0; i < subVoList.Count; ++i)
                    {
                        defaultSubVoList.Add(subVoList[i]);
                    }
                }
            }
            {
                List<CampVoExtend> subVoList = mainCamp.SubTabInfoExtendList;//根据mainGroup 返回subTablist
                if(subVoList != null)
                {
                    for (int i = 0; i < subVoList.Count; ++i)
                    {
                        defaultSubVoList.Add(subVoList[i]);
                    }
                }
            }
            length = defaultSubVoList.Count;
        }

        // Surplus items beyond this rebuild's row count are hidden and reset; with 5 items and 3
        // rows, items 3 and 4 are cleared.
        for (int i = length; i < _tabList.Count; ++i)
        {
            _tabList[i].Clear();
        }
        for (int i = 0; i < length; ++i)
        {
            // GetTab inserts clones at the front, so rows already written only shift down and each
            // row still gets its own item; e.g. with 2 items and 4 rows, the clones for rows 2 and
            // 3 end up at indices 1 and 0.
            CampSubTabItem tab = GetTab(i);
            tab.Init(defaultSubVoList[i]);
        }
        // Sorting afterwards puts the list, and so GetSubTab's search, in Group order.
        _tabList.Sort(SortTabItem);
        gridTab.Reposition();

        if (isReset)
        {
            _curGroup = 0;
            scrollView.ResetPosition(); //tab 清空后重置表现
        }

        if (length > 0)
        {
            CampSubPanelType panelType = CampSubPanelType.None;
            // A remembered group is kept only if some item still carries it; otherwise panelType
            // stays None and triggers the fallback below.
            if (_curGroup != 0)
            {
                CampSubTabItem curTab = GetSubTab(_curGroup);
                if (curTab != null)
                {
                    _curGroup = curTab.Group;
                    panelType = curTab.PanelType;
                }
            }

            if (panelType == CampSubPanelType.None)
            {
                // The fallback is the first merged row, so a CampVo row is chosen ahead of any
                // CampVoExtend row.
                BaseCampVo subVo = defaultSubVoList[0];
                _curGroup = subVo.SubGroup;
                panelType = subVo.CampSubPanelType;
            }

            CampSubTabItem tabSelect = GetSubTab(_curGroup);
            tabSelect.IsSelect = true;
        }
    }

    private void UnSelectTab(int group)
    {
        for (int i = 0; i < _tabList.Count; ++i)
        {
            CampSubTabItem tab = _tabList[i];
            if (tab.Group != group)
            {
                tab.IsSelect = false;
            }
        }
    }

    private CampSubTabItem GetTab(int index)
    {
        CampSubTabItem item = null;
        if (index < _tabList.Count)
        {
            item = _tabList[index];
        }
        else
        {
            Transform trans = _defaultTab.transform;
            // The clone sits beside the template under the same parent, with its position,
            // rotation and scale, and is wired to OnSelect like the original items.
            item = Instantiate(_defaultTab, trans.position, trans.rotation) as CampSubTabItem;
            item.transform.parent = trans.parent;
            item.transform.localScale = trans.localScale;
            item.SelectEvent += OnSelect;
            _tabList.Insert(0, item);
        }
        return item;
    }

    private CampSubTabItem GetSubTab(int group)
    {
        // Linear search that returns the first item with the given group, or null.
        for (int i = 0; i < _tabList.Count; ++i)
        {
            CampSubTabItem tab = _tabList[i];
            if (tab.Group == group)
                return tab;
        }
        return null;
    }

    public void UpdateRewardState()
    {
        for (int i = 0; i < _tabList.Count; ++i)
        {
            CampSubTabItem tab = _tabList[i];
            tab.UpdateRewardState();
        }
    }
}
