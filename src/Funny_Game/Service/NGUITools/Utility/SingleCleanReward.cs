/*
 * Shows one reward row: a description label above a grid of item icons, filled either from a
 * level's rewards or from a plain item list. Icon objects already under the grid are reused in
 * order. Extra ones are cloned from the first, and any left over are hidden. The grid orders icons
 * by their object names read as integers, so each icon is renamed to its item id before
 * `Reposition`. When the grid finishes repositioning, the component raises `RepositionEndEvent`.
 */
using UnityEngine;
using System.Collections.Generic;

public class SingleCleanReward : MonoBehaviour 
{
    /// <summary>
    /// The first two slots always hold the fixed rewards: item id 1 with Exp, then item id 2 with
    /// Money.
    /// </summary>
    private const int BASE_REWARD_COUNT = 2;
    public UILabel labCleanIndex;
    public UIGridSpec gridItem;

    private ItemIconInfo _templateItemIcon;
    private List<ItemIconInfo> _rewardList = new List<ItemIconInfo>();

    public event Callback RepositionEndEvent;

    private void Awake()
    {
        if (labCleanIndex == null || gridItem == null)
        {
            Debug.LogError("(SingleCleanReward)Bind Error: bind objects can not be null.");
        }
        Init();
    }

    private void Init()
    {
        // Fills the pool from icons already under the grid. The first one becomes the clone
        // template, so the grid needs at least one `ItemIconInfo` child.
        gridItem.GetComponentsInChildren<ItemIconInfo>(_rewardList);
        gridItem.sorting = UIGridSpec.Sorting.Custom;
        // With Custom sorting the grid orders children through `SortItem` instead of its built-in
        // order.
        gridItem.onCustomSort = SortItem;
        gridItem.onReposition += OnReposition;

        _templateItemIcon = _rewardList[0];
    }

	private void OnDestroy()
	{
		if (gridItem != null)
		{
			// Unsubscribes so the grid no longer calls back into this destroyed component.
			gridItem.onReposition -= OnReposition;
		}
	}

    private void OnReposition()
    {
        if (RepositionEndEvent != null)
        {
            RepositionEndEvent();
        }
    }

    public void SetRewardInfo(LevelRewardInfo rewardInfo, string description)
    {
        labCleanIndex.text = description;
        int rewardIndex = 0;
        int itemIndex = 0;
        for (; rewardIndex < BASE_REWARD_COUNT; ++rewardIndex)
        {
            ItemIconInfo item = GetItemIcon(itemIndex);
            int exp = 0;
            int itemId = 0;
            if (rewardIndex == 0)
            {
                itemId = 1;
                exp = rewardInfo.FixedRewardInfo.Exp;
            }
            else
            {
                itemId = 2;
                exp = rewardInfo.FixedRewardInfo.Money;
            }
            item.name = itemId.ToString();
            item.gameObject.SetActive(true);
            item.SetItem(IconSystemId.Item, itemId, exp);
            itemIndex++;
        }

        List<ItemInfo> randomItemList = rewardInfo.GetRandomRewardInfo();
        int randomRewardCount = randomItemList.Count;
        // Random rewards continue from `itemIndex` 2, after the two fixed slots.
        for (rewardIndex = 0; rewardIndex < randomRewardCount; ++rewardIndex)
        {
            ItemInfo reward = randomItemList[rewardIndex];
            ItemIconInfo item = GetItemIcon(itemIndex);
            item.name = reward.ItemId.ToString();
            item.gameObject.SetActive(true);

            item.SetItem(IconSystemId.Item, reward.ItemId, reward.ItemCount);
            itemIndex++;
        }

        // Hides unused pooled icons. For example, with 6 pooled icons, 2 fixed rewards and 1
        // random reward, icons 3 to 5 are hidden.
        for (; itemIndex < _rewardList.Count; ++itemIndex)
        {
            _rewardList[itemIndex].gameObject.SetActive(false);
        }

        gridItem.Reposition();
    }

    public void SetRewardInfo(List<ItemInfo> rewardList, string description)
    {
        labCleanIndex.text = description;

        int rewardIndex = 0;
        for (; rewardIndex < rewardList.Count; ++rewardIndex)
        {
            ItemInfo reward = rewardList[rewardIndex];
            ItemIconInfo item = GetItemIcon(rewardIndex);
            item.name = reward.ItemId.ToString();
            item.gameObject.SetActive(true);

            item.SetItem(IconSystemId.Item, reward.ItemId, reward.ItemCount);
        }

        for (; rewardIndex < _rewardList.Count; ++rewardIndex)
        {
            _rewardList[rewardIndex].gameObject.SetActive(false);
        }
        gridItem.Reposition();
    }

    /// <summary>
    /// Indexes arrive in sequence, so any index past the pool equals its `Count`. The new clone is
    /// appended and reused on later calls.
    /// </summary>
    private ItemIconInfo GetItemIcon(int index)
    {
        ItemIconInfo item = null;
        if (index < _rewardList.Count)
        {
            item = _rewardList[index];
        }
        else
        {
            Transform trans = _templateItemIcon.transform;
            item = GameObject.Instantiate(_templateItemIcon, trans.position, trans.rotation) as ItemIconInfo;
            Transform newTrans = item.transform;
            newTrans.parent = gridItem.transform;
            // Restores the template's local scale after the clone is reparented under the grid.
            newTrans.localScale = trans.localScale;
            _rewardList.Add(item);
        }
        return item;
    }

    private static int SortItem(Transform a, Transform b)
    {
        // Compares numerically, so "9" sorts before "10". A name that isn't a number makes
        // `Convert.ToInt32` throw.
        int left = System.Convert.ToInt32(a.name);
        int right = System.Convert.ToInt32(b.name);
        return left.CompareTo(right);
    }
}
