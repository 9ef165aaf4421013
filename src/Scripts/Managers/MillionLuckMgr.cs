using System.Collections.Generic;

/// <summary>
/// 百万豪礼：用积分兑换兑换商店里的商品(ShopBaseInfo，按商品 id)。
/// 树中没有百万豪礼的消息，兑换商店没有商品、玩家没有积分，兑换都不会成功。
/// </summary>
public class MillionLuckMgr : GameSystem
{
    public enum ExchangeResult
    {
        ScoreNotEnough,
        MaxItemNum,
    }

    private Dictionary<int, ShopBaseInfo> _millionStoreDic = new Dictionary<int, ShopBaseInfo>();
    private int _score = 0; // 积分(服务器没有发来)

    public ShopBaseInfo GetMillionStoreConfig(int id)
    {
        ShopBaseInfo info;
        _millionStoreDic.TryGetValue(id, out info);
        return info;
    }

    public static bool HasEnoughScoreToExchangeItem(int id)
    {
        MillionLuckMgr mgr = GameManager.Instance.MillionLuckMgr;
        ShopBaseInfo info = mgr.GetMillionStoreConfig(id);
        return info != null && mgr._score >= info.Price;
    }

    public ExchangeResult ExchangeMillionItem(int id)
    {
        return ExchangeResult.ScoreNotEnough;
    }
}
