// Stand-in for the game server's recharge: its commodity table (sent before game start with each player's purchases
// and month cards' days left), and a payment's delivery. The platform's payment never reaches the stand-in (the
// billing stand-in answers unpaid); only the operators' GameServer.PayCommodity (a test's own call) marks a
// commodity paid: the money counts as a recharge (VIP), the commodity's soul (doubled by its first-purchase multiple
// on the first purchase) and extra items are given, a month card gets MonthCardDays more days, and the client hears
// of the purchase. A commodity priced in soul is bought from the game (ReqPurchaseCommodityMessage): the soul is taken,
// the commodity given as a paid one is; without the soul, or past its purchases allowed, it is refused.
using System;
using System.Collections.Generic;

public partial class GameServer
{
    /// <summary>The platform confirms the player's payment for the commodity (what only a test may do).</summary>
    public void PayCommodity(int serverId, string playerName, int commodityId)
    {
        GameServerPlayer player = _state.FindPlayer(serverId, playerName);
        GameServerState.RechargeDef def = GameServerState.FindRecharge(commodityId);
        Recharge(serverId, playerName, def.price);
        int times = _state.AddPurchase(player.playerId, def);
        int soul = def.soul * (times == 1 ? def.firstMultiple : 1);
        GameServerConnection connection = _state.FindOnline(player.playerId);
        if (connection != null)
        {
            connection.DeliverCommodity(def, soul, times);
        }
        else
        {
            player.soul += soul;
            if (def.extraCount > 0)
                _state.ChangeItems(player.playerId, new List<ItemInfo> { GameServerState.NewItemInfo(def.extraItemId, def.extraCount) }, 1);
        }
    }
}

public partial class GameServerState
{
    public const int MonthCardDays = 30;

    public class RechargeDef
    {
        public int id;
        public CommodityType type;
        public int group;       // the recharge panel's group (CommodityDisplayType): 1 soul, 2 cards, 3 growth card
        public int itemId;      // its icon and name
        public int price;       // 1/100 yuan, or soul
        public CurrencyType priceType; // None: money
        public int count;       // purchases allowed, 0: any
        public int firstMultiple;
        public int soul;
        public int extraItemId;
        public int extraCount;
    }

    // the commodity table; the privilege card is the free privilege card's commodity (PrivilegeCardCommodityId)
    private static readonly List<RechargeDef> _recharges = new List<RechargeDef>
    {
        new RechargeDef { id = 1, type = CommodityType.MonthCard, group = 2, itemId = 31001, price = 2500, extraItemId = 31001, extraCount = 1 },
        new RechargeDef { id = PrivilegeCardCommodityId, type = CommodityType.Privilege, group = 2, itemId = 31002, price = 3000, extraItemId = 31002, extraCount = 1 },
        new RechargeDef { id = 101, type = CommodityType.Normal, group = 1, itemId = 4, price = 600, firstMultiple = 2, soul = 60 },
        new RechargeDef { id = 102, type = CommodityType.Normal, group = 1, itemId = 4, price = 3000, firstMultiple = 2, soul = 300 },
        new RechargeDef { id = 301, type = CommodityType.Normal, group = 1, itemId = 31002, price = 50, priceType = CurrencyType.Soul, firstMultiple = 1, extraItemId = 31002, extraCount = 1 },
        new RechargeDef { id = 201, type = CommodityType.Normal, group = 3, itemId = 22001, price = 9800, count = 1, firstMultiple = 1, soul = 980 },
    };

    private Dictionary<long, Dictionary<int, int>> _purchases = new Dictionary<long, Dictionary<int, int>>(); // by player id, commodity id: times bought
    private Dictionary<long, DateTime> _monthCards = new Dictionary<long, DateTime>(); // by player id: when his month card ends

    public static RechargeDef FindRecharge(int id)
    {
        return _recharges.Find(def => def.id == id);
    }

    /// <summary>Counts the purchase, adds a month card's days; the times bought now.</summary>
    public int AddPurchase(long playerId, RechargeDef def)
    {
        lock (_lock)
        {
            Dictionary<int, int> purchases = Purchases(playerId);
            int times;
            purchases.TryGetValue(def.id, out times);
            purchases[def.id] = ++times;
            Dictionary<long, DateTime> cards = def.type == CommodityType.Privilege ? _privilegeCards : def.type == CommodityType.MonthCard ? _monthCards : null;
            if (cards != null)
            {
                DateTime end;
                cards[playerId] = (cards.TryGetValue(playerId, out end) && end > Now ? end : Now).AddDays(MonthCardDays);
            }
            return times;
        }
    }

    public ResRechargeInfoMessage GetRechargeInfo(long playerId)
    {
        lock (_lock)
        {
            List<RechargeBaseInfo> commodities = new List<RechargeBaseInfo>();
            List<int> times = new List<int>();
            List<int> validities = new List<int>();
            foreach (RechargeDef def in _recharges)
            {
                RechargeBaseInfo info = new RechargeBaseInfo();
                info.CommodityId = def.id;
                info.CommodityType = (int)def.type;
                info.CommodityDisplayType = def.group;
                info.InfoType = 1;
                info.ItemID = def.itemId;
                info.CommodityPrice = new RechargePrice();
                info.CommodityPrice.Price = def.price;
                info.CommodityPrice.PriceType = (int)def.priceType;
                info.Count = def.count;
                info.FirstMultiple = def.firstMultiple;
                info.PrivilegeType = def.firstMultiple > 1 ? 1 : 0;
                info.DisplayLabel = def.firstMultiple > 1 ? 1 : 0;
                info.SetLabelDescription(def.count > 0 ? new List<int> { 6513 } : new List<int> { 6511, 6512 }); // the label's text ids: limited ({0} left), else first purchase, later
                if (def.soul > 0)
                    info.SetBaseReward(new List<ItemInfo> { NewItemInfo((int)PlayerAttributeType.Soul, def.soul) });
                if (def.extraCount > 0)
                    info.SetExtraReward(new List<ItemInfo> { NewItemInfo(def.extraItemId, def.extraCount) });
                commodities.Add(info);
                int bought;
                Purchases(playerId).TryGetValue(def.id, out bought);
                times.Add(bought);
                Dictionary<long, DateTime> cards = def.type == CommodityType.Privilege ? _privilegeCards : _monthCards;
                DateTime end;
                validities.Add(def.type != CommodityType.Normal && cards.TryGetValue(playerId, out end) ? Math.Max(0, (int)Math.Ceiling((end - Now).TotalDays)) : 0);
            }
            ResRechargeInfoMessage message = new ResRechargeInfoMessage();
            message.SetCommodities(commodities);
            message.SetPurchasedTimes(times);
            message.SetValidities(validities);
            return message;
        }
    }

    public Dictionary<int, int> GetPurchases(long playerId)
    {
        lock (_lock)
        {
            return new Dictionary<int, int>(Purchases(playerId));
        }
    }

    private Dictionary<int, int> Purchases(long playerId)
    {
        Dictionary<int, int> purchases;
        if (!_purchases.TryGetValue(playerId, out purchases))
        {
            purchases = new Dictionary<int, int>();
            _purchases.Add(playerId, purchases);
        }
        return purchases;
    }
}

public partial class GameServerConnection
{
    private int _orders;

    /// <summary>Gives the paid commodity's soul and items and tells the client of the purchase.</summary>
    public void DeliverCommodity(GameServerState.RechargeDef def, int soul, int times)
    {
        if (soul > 0)
            ChangeAttribute(PlayerAttributeType.Soul, _player.soul + soul);
        if (def.extraCount > 0)
            GiveItems(new List<ItemInfo> { GameServerState.NewItemInfo(def.extraItemId, def.extraCount) });
        ResPurchaseCommodityMessage purchase = new ResPurchaseCommodityMessage();
        purchase.OrderId = _player.playerId + "-" + (++_orders);
        purchase.CommodityId = def.id;
        purchase.PurchasedTimes = times;
        Send(purchase);
    }

    private bool HandleRecharge(Message message)
    {
        if (!(message is ReqPurchaseCommodityMessage))
        {
            return false;
        }
        GameServerState.RechargeDef def = GameServerState.FindRecharge(((ReqPurchaseCommodityMessage)message).CommodityId);
        int bought;
        _state.GetPurchases(_player.playerId).TryGetValue(def == null ? 0 : def.id, out bought);
        if (def == null || def.priceType != CurrencyType.Soul || (def.count > 0 && bought >= def.count) || !PayCurrency(CurrencyType.Soul, def.price))
        {
            Console.WriteLine("[GameServer] {0} can't buy commodity {1} with soul", _player.name, ((ReqPurchaseCommodityMessage)message).CommodityId);
            return true;
        }
        DeliverCommodity(def, def.soul, _state.AddPurchase(_player.playerId, def));
        return true;
    }

    private void SendRechargeInfo()
    {
        Send(_state.GetRechargeInfo(_player.playerId));
    }
}
