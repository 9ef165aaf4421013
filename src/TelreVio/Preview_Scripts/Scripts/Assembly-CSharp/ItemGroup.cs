/*
 * Fills one bag row with up to maxRow item icons. The bound rewardIcon serves as the template and
 * as the first pooled icon. Extra icons are cloned from it on demand and kept, and icons beyond
 * the row's items are hidden before the grid is laid out horizontally.
 */
using System.Collections.Generic;
using UnityEngine;

public class ItemGroup : MonoBehaviour
{
    public UIGrid gridReward;
    public ItemIconInfo rewardIcon;
    
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();
    
    void Awake()
    {
        if (gridReward == null || rewardIcon == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogError("ItemGroup component not bind! ");
            }
        }

        _rewardList.Add(rewardIcon);
    }

    public void Init(List<ItemInfo> rewardList, int realIndex, int maxRow)
    {
        int i = 0;
        // The row's item count follows from these two lines. With 12 items and a row size of 5,
        // row 2 ends at item 12 and holds (11 % 5) + 1 = 2 items, while row 0 holds 5. With no
        // items the count is 0 and every icon is hidden.
        int rewardCount = Mathf.Min(rewardList.Count, (realIndex + 1) * maxRow);
        int len = Mathf.Min(maxRow, (rewardCount - 1) % maxRow + 1);
        for (; i < len; i++)
        {
            int index = realIndex * maxRow + i;
            ItemInfo itemInfo = rewardList[index];
            ItemIconInfo item = GetItemIcon(i);
            item.SetItem(itemInfo.ItemId, itemInfo.ItemCount, null, itemInfo.Validity);
        }

        len = _rewardList.Count;
        for (; i < len; i++)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
    }

    ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo icon = null;

        if(index < _rewardList.Count)
        {
            icon = _rewardList[index];
        }
        else
        {
            // Clones share the template's parent and scale so the grid lays them out alike.
            Transform myTransform = rewardIcon.transform;
            icon = Instantiate(rewardIcon, myTransform.position, myTransform.rotation) as ItemIconInfo;
            icon.transform.parent = myTransform.parent;
            icon.transform.localScale = myTransform.localScale;

            _rewardList.Add(icon);
        }

        icon.gameObject.SetActive(true);

        return icon;
    }

    public bool UpdateItem(int itemId, int itemCount)
    {
        for (var i = 0; i < _rewardList.Count; i++)
        {
            ItemIconInfo item = _rewardList[i];
            if (item.ItemId == itemId)
            {
                // Validity is passed as 0 when only the count changes.
                item.SetItem(itemId, itemCount, null, 0);
                return true;
            }
        }

        return false;
    }
}
