/*
 * Keeps the client's copy of the special-offer shop's listed items and checks purchases against it
 * before asking the server. Each ResSpecialShopInfoMessage replaces the whole list, unlocks the
 * SpecialShop system only while at least one item is listed, and then raises OnShopItemChangeEvent
 * once per item. BuyShopItem checks the local list, the remaining count and the player's currency,
 * and only then sends ReqSpecialShopBuyMessage. A price is the ShopMgr base price scaled by a
 * premium step that rises as purchases are made.
 */
using System.Collections.Generic;

/// <summary>
/// 特惠商城：服务器上架的特惠商品(ShopItemInfo，商品的基础信息和价格在商城 ShopMgr 里，价格随购买次数溢价)。
/// 服务器开始游戏前和每次购买后发来上架的商品(ResSpecialShopInfoMessage)，有商品时特惠商城开启；购买由服务器扣款发货。
/// </summary>
public class SpecialShopMgr : GameSystem
{
    private List<ShopItemInfo> _itemList = new List<ShopItemInfo>();

    public event Callback<ShopItemInfo> OnShopItemChangeEvent;

    /// <summary>上架的特惠商品</summary>
    public List<ShopItemInfo> ItemList
    {
        get { return _itemList; }
    }

    public override void Init()
    {
        Singleton<UnityNetWork>.Instance.Protocol.OnResSpecialShopInfoMessage += OnResSpecialShopInfo;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResSpecialShopInfoMessage -= OnResSpecialShopInfo;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (isInit)
        {
            // A fresh login drops the old list, so BuyShopItem answers NotOpen until the server
            // sends the new items.
            _itemList = new List<ShopItemInfo>();
        }
    }

    private void OnResSpecialShopInfo(Message message)
    {
        // The incoming list replaces the old one outright, so items missing from the message
        // disappear.
        _itemList = ((ResSpecialShopInfoMessage)message).GetItems();
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.SpecialShop, _itemList.Count > 0);
        if (OnShopItemChangeEvent != null)
        {
            foreach (ShopItemInfo item in _itemList)
            {
                OnShopItemChangeEvent(item);
            }
        }
    }

    public ShopItemInfo GetShopItem(int index)
    {
        return _itemList.Find(item => item.Index == index);
    }

    public static int GetItemPrice(ShopItemInfo item)
    {
        ShopBaseInfo shopBaseInfo = GameManager.Instance.Shop.GetShopBaseInfo(item.ShopItemId);
        // The premium step is the number of purchases already made plus one. With Times 5 and
        // ResNum 3, the step is 5 - 3 + 1 = 3, which prices the third purchase.
        float premium = ConfigManager.Instance.StorePremiumConfig.GetPremium(shopBaseInfo.PremiumType, shopBaseInfo.Times - item.ResNum + 1);
        return MathUtil.RoundToInt(shopBaseInfo.Price * premium);
    }

    public static bool CheckItemPrice(ShopItemInfo item)
    {
        ShopBaseInfo shopBaseInfo = GameManager.Instance.Shop.GetShopBaseInfo(item.ShopItemId);
        // Missing base info counts as unaffordable. The null check has to come before
        // GetItemPrice, which reads the base info without checking it.
        return shopBaseInfo != null && GameManager.Instance.MainPlayer.GetCurrency((CurrencyType)shopBaseInfo.PriceType) >= GetItemPrice(item);
    }

    public CurrencyType GetItemCurrencyType(int index)
    {
        ShopItemInfo item = GetShopItem(index);
        // An index that isn't listed falls back to Gold.
        return item == null ? CurrencyType.Gold : (CurrencyType)GameManager.Instance.Shop.GetShopBaseInfo(item.ShopItemId).PriceType;
    }

    /// <summary>购买特惠商品：没有上架的商品时未开启，买完了的不能再买，货币不足时不买</summary>
    public CheckBuyResult BuyShopItem(int index)
    {
        // An empty list means the shop isn't open yet, and this is checked before the index is
        // looked up.
        if (_itemList.Count == 0)
        {
            return CheckBuyResult.NotOpen;
        }
        ShopItemInfo item = GetShopItem(index);
        if (item == null)
        {
            return CheckBuyResult.NotExist;
        }
        if (item.ResNum <= 0)
        {
            return CheckBuyResult.MaxNum;
        }
        if (!CheckItemPrice(item))
        {
            return CheckBuyResult.CurrencyNotEnough;
        }
        ReqSpecialShopBuyMessage req = new ReqSpecialShopBuyMessage();
        req.Index = index;
        // Success means the request was sent, not that the server accepted it.
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return CheckBuyResult.Success;
    }
}
