/*
 * Lists a full set of reward items in a scrollable grid with a tip line. Awake gathers the
 * ItemIconInfo components already under the grid as a reuse pool. Each Init overload fills icons
 * from the start of that pool, cloning the template when more are needed, and hides the rest. It
 * then re-lays out the grid horizontally and resets the scroll position.
 */
using System;
using System.Collections.Generic;
using UnityEngine;


public class TotalRewardPanel : MonoBehaviour
{
    public UIGrid gridReward;
    public ItemIconInfo rewardIcon;
    public UIScrollView scrollView;
    public UILabel labelTips;

    List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();


    void Awake()
    {
        if (gridReward == null || rewardIcon == null || scrollView == null || labelTips == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError(string.Format("TotalRewardPanel component not bind!:{0} ", ComponentUtil.GetFullPrefabHierarchy(this.transform)));
            }
        }

        gridReward.GetComponentsInChildren<ItemIconInfo>(_rewardList);     //取得ItemIconInfo
    }

    public void Init(List<RewardItem> rewardList, string str = null)
    {
        // A null tip falls back to a default localised string; an empty string is shown as given.
        if (str == null)
        {
            labelTips.text = LanUtil.GetLanStr(101277);
        }
        else
        {
            labelTips.text = str;
        }
        int i = 0;
        int jlCount = rewardList.Count;

        for (; i < jlCount; ++i)
        {
            RewardItem jlItem = rewardList[i];
            ItemIconInfo ItemIcon = GetItemIcon(i);
            ItemIcon.SetItem(jlItem.itemId, jlItem.itemCount, null);
        }
        // The loop continues from the first unused index and hides every leftover icon. For
        // example, 3 rewards with 5 pooled icons hide indices 3 and 4.
        jlCount = _rewardList.Count;
        for (; i < jlCount; ++i)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
        scrollView.ResetPosition();
    }

    public void Init(List<ItemInfo> rewardList, string str = null)
    {
        if (str == null)
        {
            labelTips.text = LanUtil.GetLanStr(101277);
        }
        else
        {
            labelTips.text = str;
        }
        int i = 0;
        int jlCount = rewardList.Count;

        for (; i < jlCount; ++i)
        {
            ItemInfo jlItem = rewardList[i];
            ItemIconInfo ItemIcon = GetItemIcon(i);
            ItemIcon.SetItem(jlItem.ItemId, jlItem.ItemCount, 0, null, jlItem.Validity);
        }
        jlCount = _rewardList.Count;
        for (; i < jlCount; ++i)
        {
            _rewardList[i].gameObject.SetActive(false);
        }

        gridReward.sorting = UIGrid.Sorting.Horizontal;
        gridReward.Reposition();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// Returns the pooled icon at index, or clones rewardIcon with its position, rotation, parent
    /// and scale and adds the clone to the pool. Either way the icon is activated before it is
    /// returned.
    /// </summary>
    ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo ItemIcon = null;

        Transform rewardIconTransform = rewardIcon.transform;

        if (index < _rewardList.Count)
        {
            ItemIcon = _rewardList[index];
        }
        else
        {
            ItemIcon = GameObject.Instantiate(rewardIcon, rewardIconTransform.position, rewardIconTransform.rotation) as ItemIconInfo;
            ItemIcon.transform.parent = rewardIconTransform.parent;
            ItemIcon.transform.localScale = rewardIconTransform.localScale;
            _rewardList.Add(ItemIcon);
        }

        ItemIcon.gameObject.SetActive(true);
        return ItemIcon;
    }
}
