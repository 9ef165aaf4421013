/*
 * Client state for one card bought as a recharge commodity: its type, whether it counts down, days
 * left, and times bought. MonthCardMgr creates the card and sets its counters. IsExpiry and
 * GetExtraRewardList look up the commodity in RechargeMgr on every call.
 */
using System.Collections.Generic;

/// <summary>
/// 玩家的一张月卡(充值商品 CommodityId)：普通月卡或特权卡；有期限的卡剩余 Validity 天；
/// 买到商品的限购次数后不能再买(IsExpiry)
/// </summary>
public class MonthCard
{
    public enum MonthCardType
    {
        Normal = 1,
        Privilege = 2,
    }

    private int _commodityId;
    private MonthCardType _type;
    private bool _isValidityCard;
    /// <summary>
    /// Days left. HasMonthCard ignores it for cards without validity.
    /// </summary>
    private int _validity;
    private int _purchasedTimes;

    public MonthCard(int commodityId, MonthCardType type, bool isValidityCard)
    {
        _commodityId = commodityId;
        _type = type;
        _isValidityCard = isValidityCard;
    }

    public int CommodityId
    {
        get { return _commodityId; }
    }

    public MonthCardType Type
    {
        get { return _type; }
    }

    /// <summary>是否有期限(永久月卡没有)</summary>
    public bool IsValidityCard
    {
        get { return _isValidityCard; }
    }

    /// <summary>剩余天数</summary>
    public int Validity
    {
        get { return _validity; }
        set { _validity = value; }
    }

    /// <summary>剩余天数(显示用)</summary>
    public int LeftDay
    {
        // Returns the same value as Validity.
        get { return _validity; }
    }

    /// <summary>已购买次数</summary>
    public int PurchasedTimes
    {
        get { return _purchasedTimes; }
        set { _purchasedTimes = value; }
    }

    /// <summary>已买到商品的限购次数(0 不限)，不能再买</summary>
    public bool IsExpiry
    {
        get
        {
            RechargeBaseInfo info = Singleton<GameManager>.Instance.RechargeMgr.GetRechargeBaseInfo(_commodityId);
            // False when the commodity is unknown or has no limit. For example, a limit of 1 with
            // 1 purchase gives true.
            return info != null && info.Count > 0 && _purchasedTimes >= info.Count;
        }
    }

    /// <summary>购买月卡的额外奖励</summary>
    public List<RewardItem> GetExtraRewardList()
    {
        List<RewardItem> rewards = new List<RewardItem>();
        RechargeBaseInfo info = Singleton<GameManager>.Instance.RechargeMgr.GetRechargeBaseInfo(_commodityId);
        // An unknown commodity gives an empty list.
        if (info != null)
        {
            foreach (ItemInfo item in info.GetExtraReward())
            {
                RewardItem reward = new RewardItem();
                reward.itemId = item.ItemId;
                reward.itemCount = item.ItemCount;
                rewards.Add(reward);
            }
        }
        return rewards;
    }
}
