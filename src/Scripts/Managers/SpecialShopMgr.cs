using System.Collections.Generic;

/// <summary>
/// 特惠商城：服务器上架的特惠商品(ShopItemInfo，商品的基础信息和价格在商城 ShopMgr 里，价格随购买次数溢价)。
/// 树中没有特惠商城的消息，没有上架的商品，特惠商城没有开启，购买都不会成功。
/// </summary>
public class SpecialShopMgr : GameSystem
{
    private List<ShopItemInfo> _itemList = new List<ShopItemInfo>();

#pragma warning disable 0067 // 特惠商品变化时发出；没有上架的商品，不会变化
    public event Callback<ShopItemInfo> OnShopItemChangeEvent;
#pragma warning restore 0067

    public ShopItemInfo GetShopItem(int index)
    {
        return _itemList.Find(item => item.Index == index);
    }

    public static int GetItemPrice(ShopItemInfo item)
    {
        ShopBaseInfo shopBaseInfo = GameManager.Instance.Shop.GetShopBaseInfo(item.ShopItemId);
        float premium = ConfigManager.Instance.StorePremiumConfig.GetPremium(shopBaseInfo.PremiumType, shopBaseInfo.Times - item.ResNum + 1);
        return MathUtil.RoundToInt(shopBaseInfo.Price * premium);
    }

    public static bool CheckItemPrice(ShopItemInfo item)
    {
        ShopBaseInfo shopBaseInfo = GameManager.Instance.Shop.GetShopBaseInfo(item.ShopItemId);
        return GameManager.Instance.MainPlayer.GetCurrency((CurrencyType)shopBaseInfo.PriceType) >= GetItemPrice(item);
    }

    public CurrencyType GetItemCurrencyType(int index)
    {
        ShopItemInfo item = GetShopItem(index);
        return item == null ? CurrencyType.Gold : (CurrencyType)GameManager.Instance.Shop.GetShopBaseInfo(item.ShopItemId).PriceType;
    }

    /// <summary>特惠商城没有开启(没有上架的商品)</summary>
    public CheckBuyResult BuyShopItem(int index)
    {
        return CheckBuyResult.NotOpen;
    }
}
