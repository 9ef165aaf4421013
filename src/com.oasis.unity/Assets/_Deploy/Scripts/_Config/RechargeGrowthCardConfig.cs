/*
 * Turns a flat array of reward entries into groups, one for each distinct condition value, sorted
 * by ascending condition. Each entry pairs a condition with an item id and count. ParseReward
 * fills the array from text. GetConditionList builds the grouped list on its first call and
 * returns that same cached list afterward, so the array must be filled before that first call.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RechargeGrowthCardConfig
{
    public class GrowthCardItem
    {
        public int condition;
        public List<RewardItem> rewardList = new List<RewardItem>();
    }

    [SerializeField]
    private int _commodityID;

    [SerializeField]
    private int _conditionType;

    [SerializeField]
    private ConditionInfo[] _reward;

    [SerializeField]
    private int _rewardDesc;

    /// <summary>
    /// Set on the first GetConditionList call, after which later calls return the list built then,
    /// even if _reward has since changed.
    /// </summary>
    private bool _isInit;

    private List<GrowthCardItem> _growthCardItemList = new List<GrowthCardItem>();

    public int CommodityID
    {
        get
        {
            return _commodityID;
        }
        set
        {
            _commodityID = value;
        }
    }

    public int ConditionType
    {
        get
        {
            return _conditionType;
        }
        set
        {
            _conditionType = value;
        }
    }

    public ConditionInfo[] Reward
    {
        get
        {
            return _reward;
        }
        set
        {
            _reward = value;
        }
    }

    public int RewardDesc
    {
        get
        {
            return _rewardDesc;
        }
        set
        {
            _rewardDesc = value;
        }
    }

    private static int SortGrowthCard(GrowthCardItem a, GrowthCardItem b)
    {
        return a.condition.CompareTo(b.condition);
    }

    /// <summary>
    /// Example: entries (10, item 7, 1), (5, item 3, 2) and (10, item 9, 4) give two groups:
    /// condition 5 with one reward, then condition 10 with two rewards in array order.
    /// </summary>
    public List<GrowthCardItem> GetConditionList()
    {
        if (_isInit)
        {
            return _growthCardItemList;
        }

        _isInit = true;
        for (int i = 0; i < _reward.Length; i++)
        {
            UpdateGrowthCardItemList(_reward[i]);
        }
        _growthCardItemList.Sort(SortGrowthCard);

        return _growthCardItemList;
    }

    /// <summary>
    /// Appends the entry's item to the group for its condition, creating and adding the group the
    /// first time that condition appears.
    /// </summary>
    private void UpdateGrowthCardItemList(ConditionInfo info)
    {
        GrowthCardItem item = GetGrowthCardItem(info.condition);
        if (item == null)
        {
            item = new GrowthCardItem();
            item.condition = info.condition;
            _growthCardItemList.Add(item);
        }

        RewardItem tempRewardItem;
        tempRewardItem.itemId = info.itemId;
        tempRewardItem.itemCount = info.itemCount;
        item.rewardList.Add(tempRewardItem);
    }

    /// <summary>
    /// Linear search by condition, giving null when no group exists yet.
    /// </summary>
    private GrowthCardItem GetGrowthCardItem(int condition)
    {
        for (int i = 0; i < _growthCardItemList.Count; i++)
        {
            GrowthCardItem item = _growthCardItemList[i];
            if (item.condition == condition)
            {
                return item;
            }
        }
        return null;
    }

    public void ParseReward(string text)
    {
        _reward = ConfigLoader.ParseArrayOfStruct<ConditionInfo>(text);
    }

    [System.Serializable]
    public struct ConditionInfo
    {
        public int condition;
        public int itemId;
        public int itemCount;
    }
}
