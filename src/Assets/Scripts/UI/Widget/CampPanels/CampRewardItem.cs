/*
 * Shows a variable number of item icons in a grid by reusing a growing pool: the template icon is
 * slot 0, Init fills one slot per reward and clones the template when the pool runs short, then
 * hides leftover slots and repositions the grid.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 活动的一组物品(奖励或兑换所需)：每个物品一个图标，可显示拥有数/需要数
/// </summary>
public class CampRewardItem : MonoBehaviour
{
    public UIGrid rewardGrid;
    public ItemIconInfo templateIcon;

    private List<ItemIconInfo> _iconList = new List<ItemIconInfo>();

    void Awake()
    {
        if (rewardGrid == null || templateIcon == null)
        {
            if (Global.DEBUG)
                Debug.LogError("CampRewardItem component not bind!");
        }
        // The template itself becomes the first reusable icon, so no separate hidden template is
        // kept.
        _iconList.Add(templateIcon);
    }

    /// <summary> isShowHasCount：显示拥有数/需要数(兑换所需的物品) </summary>
    public void Init(List<CampBaseReward> rewardList, bool isShowHasCount = false)
    {
        int index = 0;
        for (; index < rewardList.Count; index++)
        {
            ItemInfo info = rewardList[index].ItemInfo;
            ItemIconInfo icon = GetIcon(index);
            if (isShowHasCount)
                icon.SetItem(info.ItemId, ItemUtil.GetItemCount(info.ItemId), info.ItemCount);
            else
                icon.SetItem(info.ItemId, info.ItemCount);
        }
        // index continues from the first loop; with 5 pooled icons and 3 rewards, icons 3 and 4
        // are hidden.
        for (; index < _iconList.Count; index++)
        {
            _iconList[index].gameObject.SetActive(false);
        }
        rewardGrid.Reposition();
    }

    private ItemIconInfo GetIcon(int index)
    {
        ItemIconInfo icon;
        if (index < _iconList.Count)
        {
            icon = _iconList[index];
        }
        else
        {
            Transform t = templateIcon.transform;
            icon = (ItemIconInfo)Instantiate(templateIcon, t.position, t.rotation);
            icon.transform.parent = t.parent;
            // Reparenting through transform.parent keeps the world scale, so the template's local
            // scale is copied to match it.
            icon.transform.localScale = t.localScale;
            _iconList.Add(icon);
        }
        icon.gameObject.SetActive(true);
        return icon;
    }
}
