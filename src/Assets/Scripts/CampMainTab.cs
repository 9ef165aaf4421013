/*
 * Manages the first-level tab bar of the camp screen. It gathers the tab items under gridTab once
 * and rebuilds them per entrance type from BaseCampMgr. It raises SelectEvent with the chosen main
 * group and a flag telling whether the sub-tab bar should reset. Init clears _curMainGroup to 0
 * and marks the requested tab selected. Tabs are pooled from the first child, and an optional
 * custom sort orders them by MainGroup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 荣耀之城一级标签栏
/// </summary>
public class CampMainTab : MonoBehaviour
{
    public UIScrollView titleUIScrollView;
    public UIGrid gridTab;

    /// <summary>
    /// This is the first child tab found in Awake and the clone source for extra tabs.
    /// </summary>
    private CampMainTabItem _defaultTab;
    private List<CampMainTabItem> _tabList;
    private int _curMainGroup;
    /// <summary>
    /// Read by OnSelect; Init sets it for its own duration and clears it at the end.
    /// </summary>
    private bool _isNeedResetSubTab;

    public event Callback<int, bool> SelectEvent;
    /// <summary>
    /// Guards against adding or removing SortGridTab twice.
    /// </summary>
    private bool _isRegisterSort;

    void Awake()
    {
        if (gridTab == null || titleUIScrollView == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CampSubTab component not bind! ");
            }
        }
        _tabList = new List<CampMainTabItem>();
        // Tabs are collected once here; items cloned later are added to the list by GetTab.
        gridTab.GetComponentsInChildren<CampMainTabItem>(_tabList);

        int count = 0;
        for (count = 0; count < _tabList.Count; count++)
        {
            CampMainTabItem item = _tabList[count];
            item.SelectEvent += OnSelect;
            item.gameObject.SetActive(false);
        }

        // Indexing [0] requires at least one CampMainTabItem under gridTab.
        _defaultTab = _tabList[0];

    }

    public List<CampMainTabItem> TabList
    {
        get
        {
            return _tabList;
        }
        set { _tabList = value; }
    }

    void OnDestroy()
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            _tabList[i].SelectEvent -= OnSelect;
        }

        //unsort
        UnRegisterSort();
    }

    private void UnRegisterSort()
    {
        if (!_isRegisterSort)
        {
            return;
        }
        if (gridTab != null)
        {
            gridTab.sorting = UIGrid.Sorting.None;
            gridTab.onCustomSort -= SortGridTab;
        }
        _isRegisterSort = false;
    }

    private void RegisterSort()
    {
        if (_isRegisterSort)
        {
            return;
        }
        if (gridTab != null)
        {
            gridTab.sorting = UIGrid.Sorting.Custom;
            gridTab.onCustomSort += SortGridTab;
        }
        _isRegisterSort = true;
    }

    private int SortGridTab(Transform a, Transform b)
    {
        CampMainTabItem tabA = a.GetComponent<CampMainTabItem>();
        CampMainTabItem tabB = b.GetComponent<CampMainTabItem>();

        return tabA.MainGroup < tabB.MainGroup ? -1 : 1;
    }

    private void OnSelect(int mainGroup)
    {
        // Selecting the current group again is ignored, so SelectEvent fires only on a change.
        if (mainGroup == _curMainGroup)
        {
            return;
        }

        // Example: with _curMainGroup at 0 right after Init and _isNeedResetSubTab false, the
        // first selection reports false, while a later change from group 3 to 5 reports true.
        bool needResetSubTab = _curMainGroup != 0 || _isNeedResetSubTab;
        _curMainGroup = mainGroup;
        // Despite its name, this call highlights the new group's tab and clears the others.
        UnSelectCamp(_curMainGroup);

        if (SelectEvent != null)
        {
            SelectEvent(_curMainGroup, needResetSubTab);
        }
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="mainGroup">要初始化的小分类主类型</param>
    /// <param name="isNeedResetSubTab"></param>
    /// <param name="isRegistSort"></param>
    public void Init(int mainGroup, CampEntranceType entranceType, bool isNeedResetSubTab = false, bool isRegistSort = false)
    {
        if (isRegistSort)
        {
            RegisterSort();
        }
        else
        {
            UnRegisterSort();
        }
        // This is compared before _curMainGroup is zeroed, so the scroll view resets only when the
        // requested group differs from the last one.
        bool needReset = mainGroup != _curMainGroup;
        _curMainGroup = 0;
        _isNeedResetSubTab = isNeedResetSubTab;
        // Tabs are rebuilt before the index lookup, because the lookup scans the refreshed
        // MainGroup values.
        UpdateCampItemList(entranceType);

        int tabIndex = GetCampMainTabIndex(mainGroup);
        // If the group has no tab, nothing is selected and only a debug warning is logged.
        if (tabIndex != -1)
        {
            _tabList[tabIndex].IsSelect = true;
        }

        if (needReset)
        {
            ResetTitleUIScrollView(mainGroup);
        }
        _isNeedResetSubTab = false;
    }

    private void ResetTitleUIScrollView(int mainGroup)
    {
        if (titleUIScrollView.shouldMoveVertically)
        {
            // The drag amount is the tab index divided by the count of CampMgr.MainCampList, e.g.
            // index 2 of 5 gives 0.4; a missing tab or an empty list gives 0.
            float pc = 0;
            List<MainCamp> mainCampList = Singleton<GameManager>.Instance.CampMgr.MainCampList;
            if (mainCampList.Count > 0)
            {
                int tabIndex = GetCampMainTabIndex(mainGroup);
                if (tabIndex == -1)
                {
                    pc = 0;
                }
                else
                {
                    pc = (float)tabIndex / mainCampList.Count;
                }
            }
            titleUIScrollView.SetDragAmount(0, pc, false);
        }
        else
        {
            titleUIScrollView.ResetPosition();
        }
    }

    /// <summary>
    /// 更新一级分类
    /// </summary>
    private void UpdateCampItemList(CampEntranceType entranceType)
    {
        List<BaseMainCamp> mainCampList = Singleton<GameManager>.Instance.BaseCampMgr.GetMainCamp(entranceType);
        int mainCount = mainCampList.Count;

        int index = 0;
        for (int i = 0; i < mainCount; i++)
        {
            CampMainTabItem tabItem = GetTab(index);
            BaseMainCamp baseMainCamp = mainCampList[i];
            // Normal camps use the first SubTabInfoList entry and other types use the first
            // SubTabInfoExtendList entry, so each main camp needs at least one entry in its
            // matching list; i becomes the item's index.
            if (baseMainCamp.Type == MainCampType.Normal)
            {
                tabItem.Init(baseMainCamp.SubTabInfoList[0], i);
            }
            else
            {
                tabItem.Init(baseMainCamp.SubTabInfoExtendList[0], i);
            }
            index++;
        }

        // Pooled tabs beyond the current camp count are hidden rather than destroyed.
        mainCount = _tabList.Count;
        for (; index < mainCount; index++)
        {
            _tabList[index].gameObject.SetActive(false);
        }

        gridTab.Reposition();
    }

    private CampMainTabItem GetTab(int index)
    {
        CampMainTabItem item = null;
        if (index < _tabList.Count)
        {
            item = _tabList[index];
        }
        else
        {
            Transform t = _defaultTab.transform;
            item = (CampMainTabItem)Instantiate(_defaultTab, t.position, t.rotation);
            item.transform.parent = t.parent;
            item.transform.localScale = t.localScale;
            // Clones subscribe to OnSelect here, and OnDestroy unsubscribes every list entry.
            item.SelectEvent += OnSelect;
            _tabList.Add(item);
        }
        item.gameObject.SetActive(true);
        return item;
    }

    /// <summary>
    /// 取消选择当前页签之外的其他页签
    /// </summary>
    /// <param name="mainGroup"></param>
    private void UnSelectCamp(int mainGroup)
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampMainTabItem tab = _tabList[i];
            // Tabs with a ShowCustomButton get their highlight switched explicitly, and IsSelect
            // is set true only on tabs of the matching group.
            if (tab.gameObject.transform.GetComponent<ShowCustomButton>() != null)
            {
                if (tab.MainGroup == mainGroup)
                {
                    tab.gameObject.transform.GetComponent<ShowCustomButton>().ShowLight();
                }
                else
                {
                    tab.gameObject.transform.GetComponent<ShowCustomButton>().BackLight();
                }
            }
            tab.IsSelect = tab.MainGroup == mainGroup;
        }
    }

    public void UpdateRewardState()
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            _tabList[i].UpdateRewardStatus();
        }
    }

    /// <summary>
    /// 根据大分类id查找对应的索引
    /// </summary>
    /// <param name="mainGroup"></param>
    /// <returns></returns>
    private int GetCampMainTabIndex(int mainGroup)
    {
        for (int i = 0; i < _tabList.Count; i++)
        {
            CampMainTabItem item = _tabList[i];
            if (item.MainGroup == mainGroup)
            {
                return i;
            }
        }
        if (Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Can't find mainTab:{0}", mainGroup));
        }
        return -1;
    }

}
