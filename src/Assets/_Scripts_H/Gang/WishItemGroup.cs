/*
 * Shows one row of a reward grid taken from a flat item list. Init fills at most maxRow icons for
 * the row at realIndex. It reuses pooled icons, clones the template when more are needed and hides
 * leftover ones. The grid then sorts the icons by ItemId in ascending order.
 */
using System.Collections.Generic;
using UnityEngine;

public class WishItemGroup : MonoBehaviour
{
    public UIGrid gridReward = null;
    public ItemIconInfo itemIcon = null;

    /// <summary>
    /// The pool starts with the template icon, which Awake adds, so the template always serves as
    /// slot 0.
    /// </summary>
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    private void Awake()
    {
        if (null == gridReward || null == itemIcon)
        {
            if (Global.DEBUG) Debug.LogError("WishItemGroup component not bind! ");
        }
        gridReward.sorting = UIGrid.Sorting.Custom;
        gridReward.onCustomSort += OnSortItem;
        _rewardList.Add(itemIcon);
    }

    private void OnDestroy()
    {
        if (null != gridReward)
        {
            gridReward.onCustomSort -= OnSortItem;
        }
    }

    /// <param name="rewardList">数据源</param>
    /// <param name="realIndex">当前对应数据层下标</param>
    /// <param name="maxRow">最大列数</param>
    public void Init(List<ItemInfo> rewardList, int realIndex, int maxRow)
    {
        int i = 0;
        // Example with 7 items and maxRow 3: row 0 gets maxNum 3 and count 3, row 1 gets maxNum 6
        // and count 3, and row 2 gets maxNum 7 and count (6 % 3) + 1 = 1, which is item 6.
        // realIndex must name a row that has data, and maxRow must be above 0.
        int maxNum = Mathf.Min(rewardList.Count, (realIndex + 1) * maxRow);
        int itemCount = Mathf.Min(maxRow, (maxNum - 1) % maxRow + 1);
        for (; i < itemCount; i++)
        {
            int index = realIndex * maxRow + i;
            ItemInfo item = rewardList[index];
            ItemIconInfo itemIcon = GetItemIcon(i);
            itemIcon.SetItem(item.ItemId, null, 0);
        }

        // i keeps counting from the filled icons, so only the remaining pooled icons are hidden.
        itemCount = _rewardList.Count;
        for (; i < itemCount; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }
        // Repositioning after the icons are shown or hidden makes the custom sort place the
        // current set.
        gridReward.Reposition();
    }

    private int OnSortItem(Transform a, Transform b)
    {
        ItemIconInfo aItem = a.GetComponent<ItemIconInfo>();
        ItemIconInfo bItem = b.GetComponent<ItemIconInfo>();
        return SortItem(aItem, bItem);
    }

    private int SortItem(ItemIconInfo a, ItemIconInfo b)
    {
        // Sorts in ascending ItemId order.
        return a.ItemId < b.ItemId ? -1 : 1;
    }

    /// <summary>
    /// 获取 ItemInfo
    /// </summary>
    /// <param name="index">索引从0开始</param>
    private ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo item = null;
        //添加新的显示道具
        if (index < _rewardList.Count)
        {
            item = _rewardList[index];
        }
        else
        {
            // The clone takes the template's position, rotation and parent, and its scale is set
            // after the parent change so it matches the template.
            Transform tran = itemIcon.transform;
            item = Object.Instantiate(itemIcon, tran.position, tran.rotation);
            item.transform.parent = tran.parent;
            item.transform.localScale = tran.localScale;
            _rewardList.Add(item);
        }
        // Every icon returned is made active, including reused ones that were hidden before.
        item.gameObject.SetActive(true);
        return item;
    }
}
