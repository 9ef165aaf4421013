/*
 * Builds the reward list of one purchasable commodity from its base info and rebuilds it whenever
 * the purchase count or the reward ratio actually changes. Base rewards are scaled by the
 * first-purchase multiple when privileged and by the ratio. Extra rewards are added unscaled, and
 * equal item ids are merged into one entry before the list is sorted by id.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>通用道具</summary>
public class NormalCommodity
{
    /// <summary>物品编号</summary>
    private int _commodityId;
    /// <summary>已经购买次数</summary>
    private int _purchasedTimes = -1;
    /// <summary>基础物品</summary>
    private RechargeBaseInfo _commodityBaseInfo;
    /// <summary>基础奖励系数</summary>
    private float _baseRewardRatio = 1f;
    /// <summary>物品内容</summary>
    private List<RewardItem> _rewardItemList = new List<RewardItem>();

    /// <summary>构造</summary>
    public NormalCommodity(RechargeBaseInfo commodityInfo, int purchasedTimes)
    {
        _commodityId = commodityInfo.CommodityId;
        _commodityBaseInfo = commodityInfo;
        // Goes through the setter so the reward list gets computed; because the field starts at
        // -1, any non-negative count counts as a change.
        PurchasedTimes = purchasedTimes;
    }

    /// <summary>基础数据</summary>
    public RechargeBaseInfo CommodityBaseInfo
    {
        get
        {
            return _commodityBaseInfo;
        }
    }

    /// <summary>已购买次数</summary>
    public int PurchasedTimes
    {
        get
        {
            return _purchasedTimes;
        }
        set
        {
            // An unchanged value skips the rebuild, which would clear and refill the list.
            if (_purchasedTimes == value)
            {
                return;
            }
            _purchasedTimes = value;
            UpdateRewardItemList();
        }
    }

    /// <summary>是否为首充</summary>
    public bool IsPrivileged
    {
        get
        {
            // Only the very first purchase of a commodity with a positive PrivilegeType gets the
            // first-purchase multiple.
            return (_purchasedTimes == 0) && _commodityBaseInfo.PrivilegeType > 0;
        }
    }

    /// <summary>物品编号</summary>
    public int CommodityID
    {
        get
        {
            return _commodityId;
        }
    }

    /// <summary>已超过限制次数，则过期</summary>
    public bool IsExpiry
    {
        get
        {
            // 无限次购买
            if (_commodityBaseInfo.Count == 0)
            {
                return false;
            }
            // With Count 3, the third purchase (3 >= 3) makes the commodity expired.
            return _purchasedTimes >= _commodityBaseInfo.Count;
        }
    }

    /// <summary>
    /// 基础奖励系数
    /// 用于邮件奖励系数，fb双倍领取等情况的处理
    /// </summary>
    public float BaseRewardRatio
    {
        get
        {
            return _baseRewardRatio;
        }
        set
        {
            if (_baseRewardRatio == value)
            {
                return;
            }
            _baseRewardRatio = value;
            UpdateRewardItemList();
        }
    }

    /// <summary>处理物品奖励</summary>
    private void UpdateRewardItemList()
    {
        MergeReward();
        _rewardItemList.Sort(SortItem);
    }

    /// <summary>合并物品奖励</summary>
    private void MergeReward()
    {
        _rewardItemList.Clear();
        // Example: ItemCount 10, FirstMultiple 2 and ratio 1.5 give RoundToInt(30) = 30, and 15
        // when not privileged. Mathf.RoundToInt rounds halves to even, so 2.5 becomes 2.
        int baseMultiple = IsPrivileged ? _commodityBaseInfo.FirstMultiple : 1;
        List<ItemInfo> rewardItem = _commodityBaseInfo.GetBaseReward();
        for (int i = 0; i < rewardItem.Count; i++)
        {
            ItemInfo rewardItemInfo = rewardItem[i];
            int rewardCount = Mathf.RoundToInt(rewardItemInfo.ItemCount * baseMultiple * _baseRewardRatio);
            UpdateRewardItem(rewardItemInfo.ItemId, rewardCount);
        }

        List<ItemInfo> extraItem = _commodityBaseInfo.GetExtraReward();
        for (int i = 0; i < extraItem.Count; i++)
        {
            ItemInfo rewardItemInfo = extraItem[i];
            // Extra rewards ignore both the multiple and the ratio.
            UpdateRewardItem(rewardItemInfo.ItemId, rewardItemInfo.ItemCount);
        }
    }

    /// <summary>刷新物品奖励</summary>
    private void UpdateRewardItem(int itemId, int count)
    {
        for (int j = 0; j < _rewardItemList.Count; j++)
        {
            RewardItem item = _rewardItemList[j];
            if (item.itemId == itemId)
            {
                item.itemCount += count;
                // The changed item is stored back into its slot, which is needed when RewardItem
                // is a value type.
                _rewardItemList[j] = item;
                return;
            }
        }
        RewardItem temp = new RewardItem();
        temp.itemId = itemId;
        temp.itemCount = count;
        _rewardItemList.Add(temp);
    }

    /// <summary>升序</summary>
    private static int SortItem(RewardItem a, RewardItem b)
    {
        return a.itemId.CompareTo(b.itemId);
    }

    /// <summary>返回物品奖励列表</summary>
    public List<RewardItem> GetRewardItemList()
    {
        // Returns the internal list itself, so later changes to purchase count or ratio clear and
        // refill this same object.
        return _rewardItemList;
    }
}
