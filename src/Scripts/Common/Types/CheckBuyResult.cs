/// <summary>商店购买前的检查结果(ShopMgr.CanBuyItem)</summary>
public enum CheckBuyResult {
    Success,
    NotOpen,            // 商店未开启
    NotExist,           // 商品不存在
    SellOut,            // 已售罄
    NotSell,            // 商品不再出售
    MaxNum,             // 超过物品上限
    CurrencyNotEnough,  // 货币不足
}
