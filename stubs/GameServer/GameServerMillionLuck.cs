// Stand-in for the game server's million luck store: its goods are the stand-in's own rows (the million fortune table
// holds none), priced in the score that each player starts with (MillionStartScore: no wheel earns more here); an
// exchange takes the price from the score and gives the goods, one without the score is refused. The client hears of
// the goods and the score before game start and after each exchange.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const int MillionStartScore = 100;

    // the store: id, price (score), item, count
    private static readonly int[][] _millionStore = { new[] { 1, 60, 21003, 2 }, new[] { 2, 200, 31002, 1 } };

    private Dictionary<long, int> _millionScores = new Dictionary<long, int>(); // by player id: the score he has

    public ResMillionStoreInfoMessage GetMillionStore(long playerId)
    {
        List<ShopBaseInfo> store = new List<ShopBaseInfo>();
        foreach (int[] row in _millionStore)
        {
            ShopBaseInfo info = new ShopBaseInfo();
            info.CommodityID = row[0];
            info.Price = row[1];
            info.CommodityIcon = row[2];
            info.CommodityName = _config.itemConfig.GetConfigById(row[2]).ItemName; // the item's name (language table id)
            info.ShopItemDetail = NewItemInfo(row[2], row[3]);
            store.Add(info);
        }
        ResMillionStoreInfoMessage message = new ResMillionStoreInfoMessage();
        message.SetStore(store);
        message.Score = MillionScore(playerId);
        return message;
    }

    /// <summary>Takes the goods' price from the player's score; null when there are no such goods or he lacks the score.</summary>
    public ItemInfo ExchangeMillionGoods(long playerId, int id)
    {
        lock (_lock)
        {
            int[] row = Array.Find(_millionStore, r => r[0] == id);
            if (row == null || MillionScore(playerId) < row[1])
            {
                return null;
            }
            _millionScores[playerId] -= row[1];
            return NewItemInfo(row[2], row[3]);
        }
    }

    private int MillionScore(long playerId)
    {
        lock (_lock)
        {
            int score;
            if (!_millionScores.TryGetValue(playerId, out score))
            {
                _millionScores[playerId] = score = MillionStartScore;
            }
            return score;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleMillionLuck(Message message)
    {
        if (!(message is ReqMillionExchangeMessage))
        {
            return false;
        }
        ItemInfo goods = _state.ExchangeMillionGoods(_player.playerId, ((ReqMillionExchangeMessage)message).Id);
        if (goods != null)
        {
            GiveItems(new List<ItemInfo> { goods });
        }
        else
        {
            Console.WriteLine("[GameServer] {0} can't exchange the million luck store's goods", _player.name);
        }
        Send(_state.GetMillionStore(_player.playerId));
        return true;
    }
}
