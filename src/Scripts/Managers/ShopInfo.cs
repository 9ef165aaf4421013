/*
 * Holds one shop's state: the item list and the flags are set from outside, while the refresh
 * countdown is stored as an absolute end time on Time.realtimeSinceStartup. InitRefreshCD fixes
 * that end time, and UpdateRefreshCD has to be called again for RefreshCD to change.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 一个店铺的当前状态: 服务器下发的商品列表和刷新倒计时, 以及客户端算出的折扣、刷新方式和等级
/// </summary>
public class ShopInfo
{
    private ShopType _type;
    private List<ShopItemInfo> _itemList = new List<ShopItemInfo>();
    private float _refreshEndTime;
    private float _refreshCD;
    /// <summary>
    /// Ten-thousandths: 10000 means full price and 8000 means 80 percent.
    /// </summary>
    private int _discountNum = 10000; // 无折扣
    private bool _isFreeRefresh;
    private bool _isEnableSoulRefresh;
    private int _level = 1;

    public ShopType Type
    {
        get { return _type; }
        set { _type = value; }
    }

    public List<ShopItemInfo> ItemList
    {
        get { return _itemList; }
        set { _itemList = value; }
    }

    /// <summary>
    /// 距下次刷新的秒数
    /// </summary>
    public float RefreshCD
    {
        get { return _refreshCD; }
    }

    /// <summary>
    /// 折扣, 万分比
    /// </summary>
    public int DiscountNum
    {
        get { return _discountNum; }
        set { _discountNum = value; }
    }

    public bool IsFreeRefresh
    {
        get { return _isFreeRefresh; }
        set { _isFreeRefresh = value; }
    }

    public bool IsEnableSoulRefresh
    {
        get { return _isEnableSoulRefresh; }
        set { _isEnableSoulRefresh = value; }
    }

    /// <summary>
    /// 店铺等级(蒲原商店随玩家等级提升)
    /// </summary>
    public int Level
    {
        get { return _level; }
        set { _level = value; }
    }

    /// <param name="nextRefreshTime">距下次刷新的秒数</param>
    public void InitRefreshCD(int nextRefreshTime)
    {
        // Real time since startup is used, so the game's time scale does not affect the countdown.
        // For example, 30 seconds given at time 100 sets the end time to 130.
        _refreshEndTime = Time.realtimeSinceStartup + nextRefreshTime;
        UpdateRefreshCD();
    }

    public void UpdateRefreshCD()
    {
        // Clamped so that an elapsed countdown reads 0 rather than a negative number.
        _refreshCD = Mathf.Max(0f, _refreshEndTime - Time.realtimeSinceStartup);
    }

    public ShopItemInfo GetItemByIndex(int index)
    {
        // Matches on each item's Index field, not its list position. An index that is not found
        // returns null.
        for (int i = 0; i < _itemList.Count; ++i)
        {
            if (_itemList[i].Index == index)
            {
                return _itemList[i];
            }
        }
        return null;
    }
}
