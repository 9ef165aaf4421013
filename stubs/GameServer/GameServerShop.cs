// Stand-in for the game server's shops: its commodity table (sent before game start), and each player's goods of
// each shop type, drawn with the server's random from the shop's commodities; they are drawn anew at the stand-in's
// midnight (and sent again to the players online) or when the player refreshes (with the shop's refresh item, else its refresh soul: StoreTypeConfig).
// A purchase takes the price (the commodity's, times the premium of the times it was bought: StorePremiumConfig)
// in its currency, gives the item and counts the purchase down; without the currency it is refused.
using System;
using System.Collections.Generic;

public class GameServerShop
{
    public List<ShopItemInfo> goods = new List<ShopItemInfo>();
    public DateTime refreshAt; // on the stand-in's clock (GameServerState.Now)
}

public partial class GameServerState
{
    public const int ShopGoodsCount = 4;
    public const int ShopRefused = -1; // ResShopBuyMessage.Index when refused

    private class CommodityDef
    {
        public int id;
        public ShopType shop;
        public CurrencyType priceType;
        public int price;
        public int times;
        public int itemId;
        public int count;
    }

    // the commodity table: id, shop, currency, price, times a draw, item, count
    private static readonly List<CommodityDef> _commodities = new List<CommodityDef>
    {
        new CommodityDef { id = 1001, shop = ShopType.PuyuanShop, priceType = CurrencyType.Gold, price = 100, times = 5, itemId = 21001, count = 1 },
        new CommodityDef { id = 1002, shop = ShopType.PuyuanShop, priceType = CurrencyType.Gold, price = 200, times = 5, itemId = 21002, count = 1 },
        new CommodityDef { id = 1003, shop = ShopType.PuyuanShop, priceType = CurrencyType.Gold, price = 300, times = 5, itemId = 21003, count = 1 },
        new CommodityDef { id = 1004, shop = ShopType.PuyuanShop, priceType = CurrencyType.Soul, price = 5000, times = 1, itemId = 31001, count = 1 },
        new CommodityDef { id = 1005, shop = ShopType.PuyuanShop, priceType = CurrencyType.Soul, price = 8000, times = 1, itemId = 31002, count = 1 },
        new CommodityDef { id = 2001, shop = ShopType.ArenaShop, priceType = CurrencyType.ArenaPoint, price = 100, times = 1, itemId = 21001, count = 2 },
        new CommodityDef { id = 2002, shop = ShopType.ArenaShop, priceType = CurrencyType.ArenaPoint, price = 200, times = 1, itemId = 31001, count = 1 },
        new CommodityDef { id = 3001, shop = ShopType.GangShop, priceType = CurrencyType.GangContributePoint, price = 10, times = 1, itemId = 21002, count = 2 },
        new CommodityDef { id = 3002, shop = ShopType.GangShop, priceType = CurrencyType.GangContributePoint, price = 20, times = 1, itemId = 30001, count = 1 }, // the gang rename card
        new CommodityDef { id = 4001, shop = ShopType.SoulTrialShop, priceType = CurrencyType.SoulTrialPoint, price = 100, times = 1, itemId = 21003, count = 2 },
        new CommodityDef { id = 4002, shop = ShopType.SoulTrialShop, priceType = CurrencyType.SoulTrialPoint, price = 200, times = 1, itemId = 31002, count = 1 },
        new CommodityDef { id = 5001, shop = ShopType.RankingShop, priceType = CurrencyType.RankPoint, price = 20, times = 1, itemId = 31001, count = 2 },
        new CommodityDef { id = 5002, shop = ShopType.RankingShop, priceType = CurrencyType.RankPoint, price = 10, times = 1, itemId = 21002, count = 3 },
        new CommodityDef { id = 7001, shop = ShopType.WorldBossShop, priceType = CurrencyType.WorldBossPoint, price = 100, times = 1, itemId = 31002, count = 2 },
        new CommodityDef { id = 7002, shop = ShopType.WorldBossShop, priceType = CurrencyType.WorldBossPoint, price = 200, times = 1, itemId = 31001, count = 1 },
        new CommodityDef { id = 6001, shop = SpecialShopType, priceType = CurrencyType.Gold, price = 50, times = 2, itemId = 21002, count = 3 },
        new CommodityDef { id = 6002, shop = SpecialShopType, priceType = CurrencyType.Soul, price = 30, times = 1, itemId = 31001, count = 1 },
    };

    private Dictionary<long, Dictionary<int, GameServerShop>> _shops = new Dictionary<long, Dictionary<int, GameServerShop>>(); // by player id, shop type

    public static ResShopBaseInfoMessage GetShopBaseInfo(ItemConfigs items)
    {
        List<ShopBaseInfo> infos = new List<ShopBaseInfo>();
        foreach (CommodityDef def in _commodities)
        {
            ShopBaseInfo info = new ShopBaseInfo();
            info.CommodityID = def.id;
            info.CommodityIcon = def.itemId;
            info.CommodityName = items.GetConfigById(def.itemId).ItemName; // the item's name (language table id)
            info.PriceType = (int)def.priceType;
            info.Price = def.price;
            info.Times = def.times;
            info.ShopItemDetail = NewItemInfo(def.itemId, def.count);
            infos.Add(info);
        }
        ResShopBaseInfoMessage message = new ResShopBaseInfoMessage();
        message.SetInfos(infos);
        return message;
    }

    private static CommodityDef FindCommodity(int id)
    {
        return _commodities.Find(def => def.id == id);
    }

    /// <summary>The player's shop of the type as the client sees it (drawn anew once its refresh time passed).</summary>
    public ResShopInfoMessage GetShopInfo(long playerId, int type)
    {
        lock (_lock)
        {
            GameServerShop shop = Shop(playerId, type);
            if (shop.refreshAt <= Now)
            {
                DrawShop(shop, type);
            }
            ResShopInfoMessage message = new ResShopInfoMessage();
            message.Type = type;
            message.NextRefreshTime = (int)(shop.refreshAt - Now).TotalSeconds;
            message.SetInfo(shop.goods);
            return message;
        }
    }

    /// <summary>The types of the player's shops drawn so far.</summary>
    public List<int> GetShopTypes(long playerId)
    {
        lock (_lock)
        {
            Dictionary<int, GameServerShop> shops;
            return _shops.TryGetValue(playerId, out shops) ? new List<int>(shops.Keys) : new List<int>();
        }
    }

    /// <summary>Draws the player's goods of the shop anew.</summary>
    public void RefreshShop(long playerId, int type)
    {
        lock (_lock)
        {
            DrawShop(Shop(playerId, type), type);
        }
    }

    /// <summary>The goods at the index, with its price now and its commodity; null when there is none left.</summary>
    public ShopItemInfo FindShopGoods(long playerId, int type, int index, out int price, out ShopBaseInfo commodity)
    {
        lock (_lock)
        {
            price = 0;
            commodity = null;
            ShopItemInfo goods = Shop(playerId, type).goods.Find(item => item.Index == index);
            if (goods == null || goods.ResNum <= 0)
            {
                return null;
            }
            CommodityDef def = FindCommodity(goods.ShopItemId);
            float premium = _config.storePremiumConfig.GetPremium(0, def.times - goods.ResNum + 1);
            price = (int)Math.Round(def.price * premium);
            commodity = new ShopBaseInfo();
            commodity.PriceType = (int)def.priceType;
            commodity.ShopItemDetail = NewItemInfo(def.itemId, def.count);
            return goods;
        }
    }

    public void CountShopGoodsDown(ShopItemInfo goods)
    {
        lock (_lock)
        {
            goods.ResNum--;
        }
    }

    private GameServerShop Shop(long playerId, int type)
    {
        Dictionary<int, GameServerShop> shops;
        if (!_shops.TryGetValue(playerId, out shops))
        {
            shops = new Dictionary<int, GameServerShop>();
            _shops.Add(playerId, shops);
        }
        GameServerShop shop;
        if (!shops.TryGetValue(type, out shop))
        {
            shop = new GameServerShop();
            shops.Add(type, shop);
        }
        return shop;
    }

    private void DrawShop(GameServerShop shop, int type)
    {
        List<CommodityDef> pool = _commodities.FindAll(def => (int)def.shop == type);
        shop.goods.Clear();
        for (int index = 1; index <= ShopGoodsCount && pool.Count > 0; index++)
        {
            CommodityDef def = pool[_random.Next(pool.Count)];
            pool.Remove(def);
            ShopItemInfo goods = new ShopItemInfo();
            goods.Index = index;
            goods.ShopItemId = def.id;
            goods.ResNum = def.times;
            shop.goods.Add(goods);
        }
        shop.refreshAt = Now.Date.AddDays(1);
    }
}

public partial class GameServerConnection
{
    private bool HandleShop(Message message)
    {
        if (message is ReqShopInfoMessage)
        {
            Send(_state.GetShopInfo(_player.playerId, ((ReqShopInfoMessage)message).Type));
        }
        else if (message is ReqShopBuyMessage)
        {
            ReqShopBuyMessage buy = (ReqShopBuyMessage)message;
            BuyShopGoods(buy.Type, buy.Index);
        }
        else if (message is ReqShopRefreshMessage)
        {
            int type = ((ReqShopRefreshMessage)message).Type;
            if (PayShopRefresh(type))
            {
                _state.RefreshShop(_player.playerId, type);
            }
            Send(_state.GetShopInfo(_player.playerId, type));
        }
        else
        {
            return false;
        }
        return true;
    }

    private void StartShop()
    {
        Send(GameServerState.GetShopBaseInfo(_state.Config.itemConfig));
        SendPuyuanTimes();
    }

    // the stand-in's midnight: each shop the player holds, drawn anew, goes to the client again
    private void SendShopsOfNewDay()
    {
        foreach (int type in _state.GetShopTypes(_player.playerId))
        {
            if (type == (int)GameServerState.SpecialShopType)
            {
                SendSpecialShop();
            }
            else
            {
                Send(_state.GetShopInfo(_player.playerId, type));
            }
        }
    }

    private void SendPuyuanTimes()
    {
        ResShopPuyuanTimesMessage times = new ResShopPuyuanTimesMessage();
        times.Times = _player.puyuanShoppingTimes;
        Send(times);
    }

    private void BuyShopGoods(int type, int index)
    {
        int price;
        ShopBaseInfo commodity;
        ShopItemInfo goods = _state.FindShopGoods(_player.playerId, type, index, out price, out commodity);
        ResShopBuyMessage reply = new ResShopBuyMessage();
        reply.Type = type;
        reply.Index = GameServerState.ShopRefused;
        if (goods != null && PayCurrency((CurrencyType)commodity.PriceType, price))
        {
            _state.CountShopGoodsDown(goods);
            GiveItems(new List<ItemInfo> { commodity.ShopItemDetail });
            reply.Index = index;
        }
        Send(reply);
        if (reply.Index > 0 && type == (int)ShopType.PuyuanShop)
        {
            _player.puyuanShoppingTimes++;
            SendPuyuanTimes();
        }
    }

    /// <summary>Takes the price in gold, soul, gang contribution or ranking points (the record has no other currency); false when he lacks it.</summary>
    private bool PayCurrency(CurrencyType type, int price)
    {
        PlayerAttributeType attribute = type == CurrencyType.Gold ? PlayerAttributeType.Gold : type == CurrencyType.GangContributePoint ? PlayerAttributeType.Contribution : type == CurrencyType.RankPoint ? PlayerAttributeType.RankPoint : PlayerAttributeType.Soul;
        int have = type == CurrencyType.Gold || type == CurrencyType.Soul || type == CurrencyType.GangContributePoint || type == CurrencyType.RankPoint ? _player.GetAttribute(attribute) : 0;
        if (have < price)
        {
            return false;
        }
        ChangeAttribute(attribute, have - price);
        return true;
    }

    // a refresh costs the shop's refresh item, else its refresh soul
    private bool PayShopRefresh(int type)
    {
        StoreTypeConfig config = _state.Config.storeTypecConfig.GetConfigById(type);
        if (_state.GetItemCount(_player.playerId, config.RefreshItem) > 0)
        {
            return TakeItems(new List<ItemInfo> { GameServerState.NewItemInfo(config.RefreshItem, 1) });
        }
        return PayCurrency(CurrencyType.Soul, config.RefreshSoul);
    }
}
