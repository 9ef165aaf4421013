/*
 * Mirrors the server's exchange store and the player's points, and checks the points before
 * sending an exchange request. Each store message replaces the score and every item, reports the
 * system unlocked only when the store is non-empty, and raises the change event. Points are not
 * deducted locally; the score changes only when a store message arrives.
 */
using System.Collections.Generic;

/// <summary>
/// 百万豪礼：用积分兑换兑换商店里的商品(ShopBaseInfo，按商品 id)。
/// 服务器开始游戏前和每次兑换后发来兑换商店的商品和玩家的积分(ResMillionStoreInfoMessage)，有商品时百万豪礼开启；兑换由服务器扣积分发货。
/// </summary>
public class MillionLuckMgr : GameSystem
{
    public enum ExchangeResult
    {
        ScoreNotEnough,
        MaxItemNum,
        Success,
    }

    private Dictionary<int, ShopBaseInfo> _millionStoreDic = new Dictionary<int, ShopBaseInfo>();
    /// <summary>
    /// Reset to 0 only on the first login.
    /// </summary>
    private int _score = 0; // 积分

    public event Callback OnMillionStoreChangeEvent;

    public int Score
    {
        get { return _score; }
    }

    /// <summary>兑换商店的商品，按商品 id</summary>
    public List<ShopBaseInfo> StoreList
    {
        get
        {
            // A sorted copy is built on every read, so changing it doesn't touch the store.
            List<ShopBaseInfo> list = new List<ShopBaseInfo>(_millionStoreDic.Values);
            list.Sort((a, b) => a.CommodityID.CompareTo(b.CommodityID));
            return list;
        }
    }

    public override void Init()
    {
        Singleton<UnityNetWork>.Instance.Protocol.OnResMillionStoreInfoMessage += OnResMillionStoreInfo;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResMillionStoreInfoMessage -= OnResMillionStoreInfo;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (isInit)
        {
            _millionStoreDic.Clear();
            _score = 0;
        }
    }

    private void OnResMillionStoreInfo(Message message)
    {
        ResMillionStoreInfoMessage msg = (ResMillionStoreInfoMessage)message;
        _score = msg.Score;
        _millionStoreDic.Clear();
        foreach (ShopBaseInfo info in msg.GetStore())
        {
            // With a repeated commodity id, the later item wins.
            _millionStoreDic[info.CommodityID] = info;
        }
        // An empty store reports the system as locked.
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Million, _millionStoreDic.Count > 0);
        if (OnMillionStoreChangeEvent != null)
        {
            OnMillionStoreChangeEvent();
        }
    }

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
        // Reads the manager through GameManager.Instance rather than an instance. An unknown id
        // counts as not enough points, so ExchangeMillionItem reports ScoreNotEnough for it.
        return info != null && mgr._score >= info.Price;
    }

    /// <summary>用积分兑换商品：积分不足时不兑换</summary>
    public ExchangeResult ExchangeMillionItem(int id)
    {
        if (!HasEnoughScoreToExchangeItem(id))
        {
            return ExchangeResult.ScoreNotEnough;
        }
        ReqMillionExchangeMessage req = new ReqMillionExchangeMessage();
        req.Id = id;
        // The score isn't changed here; it is updated from the next store message.
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return ExchangeResult.Success;
    }
}
