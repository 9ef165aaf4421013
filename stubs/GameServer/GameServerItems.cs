// Stand-in for the game server's item store (each player's bag: item id -> count) and the requests on it:
// selling items for gold (the item table's price) and the reactor's compose (materials -> product) and
// decompose (item -> its parts) from the compose/decompose tables. The bag goes to the client at game start
// (ResItemListMessage); each change after it as the changed items' new counts (ResItemChangeMessage).
using System.Collections.Generic;

public partial class GameServerState
{
    private Dictionary<long, Dictionary<int, int>> _items = new Dictionary<long, Dictionary<int, int>>(); // by player id

    /// <summary>The player's bag, one ItemInfo an item.</summary>
    public List<ItemInfo> GetItems(long playerId)
    {
        lock (_lock)
        {
            List<ItemInfo> list = new List<ItemInfo>();
            foreach (KeyValuePair<int, int> item in Bag(playerId))
            {
                list.Add(NewItemInfo(item.Key, item.Value));
            }
            return list;
        }
    }

    public int GetItemCount(long playerId, int itemId)
    {
        lock (_lock)
        {
            int count;
            Bag(playerId).TryGetValue(itemId, out count);
            return count;
        }
    }

    /// <summary>Adds (sign 1) or takes (sign -1) the items, all or none: the changed items' new counts,
    /// or null (nothing changed) when the player lacks one of those taken.</summary>
    public List<ItemInfo> ChangeItems(long playerId, List<ItemInfo> items, int sign)
    {
        lock (_lock)
        {
            Dictionary<int, int> bag = Bag(playerId);
            Dictionary<int, int> counts = new Dictionary<int, int>();
            foreach (ItemInfo item in items)
            {
                int count;
                if (!counts.TryGetValue(item.ItemId, out count))
                {
                    bag.TryGetValue(item.ItemId, out count);
                }
                counts[item.ItemId] = count + sign * item.ItemCount;
            }
            List<ItemInfo> changed = new List<ItemInfo>();
            foreach (KeyValuePair<int, int> count in counts)
            {
                if (count.Value < 0)
                {
                    return null;
                }
                changed.Add(NewItemInfo(count.Key, count.Value));
            }
            foreach (ItemInfo item in changed)
            {
                if (item.ItemCount == 0)
                {
                    bag.Remove(item.ItemId);
                }
                else
                {
                    bag[item.ItemId] = item.ItemCount;
                }
            }
            return changed;
        }
    }

    private Dictionary<int, int> Bag(long playerId)
    {
        Dictionary<int, int> bag;
        if (!_items.TryGetValue(playerId, out bag))
        {
            bag = new Dictionary<int, int>();
            _items.Add(playerId, bag);
        }
        return bag;
    }

    public static ItemInfo NewItemInfo(int itemId, int count)
    {
        ItemInfo info = new ItemInfo();
        info.ItemId = itemId;
        info.ItemCount = count;
        return info;
    }
}

public partial class GameServerConnection
{
    // ResNuclearFusionMessage.ReturnInfo when refused: the player lacks the items, or the item has no recipe
    private const int ReactorLackItems = 1;
    private const int ReactorNoRecipe = 2;

    private bool HandleItems(Message message)
    {
        if (message is ReqSellItemMessage)
        {
            ReqSellItemMessage sell = (ReqSellItemMessage)message;
            SellItem(sell.ItemId, sell.Count);
        }
        else if (message is ReqNuclearFusionMessage)
        {
            ReqNuclearFusionMessage fusion = (ReqNuclearFusionMessage)message;
            Reactor((ReactorType)fusion.OperateType, fusion.ParticleId, fusion.Num);
        }
        else
        {
            return false;
        }
        return true;
    }

    /// <summary>Gives the playing player the items and tells the client.</summary>
    public void GiveItems(List<ItemInfo> items)
    {
        ChangeItems(items, 1);
    }

    /// <summary>Takes the items from the playing player, all or none (false: he lacks one), and tells the client.</summary>
    public bool TakeItems(List<ItemInfo> items)
    {
        return ChangeItems(items, -1);
    }

    private bool ChangeItems(List<ItemInfo> items, int sign)
    {
        List<ItemInfo> changed = _state.ChangeItems(_player.playerId, items, sign);
        if (changed == null)
        {
            return false;
        }
        ResItemChangeMessage change = new ResItemChangeMessage();
        change.SetItemInfo(changed);
        Send(change);
        return true;
    }

    // the bag, before game start
    private void SendItemList()
    {
        ResItemListMessage list = new ResItemListMessage();
        list.SetItemInfo(_state.GetItems(_player.playerId));
        Send(list);
    }

    private void SellItem(int itemId, int count)
    {
        ItemConfig config = _state.Config.itemConfig.FindConfigById(itemId);
        long gold = _player.gold + (config == null ? 0L : (long)config.Price * count);
        if (config == null || count <= 0 || gold > int.MaxValue
            || !TakeItems(new List<ItemInfo> { GameServerState.NewItemInfo(itemId, count) }))
        {
            System.Console.WriteLine("[GameServer] {0} can't sell {1} of item {2}", _player.name, count, itemId);
            return;
        }
        ChangeAttribute(PlayerAttributeType.Gold, (int)gold);
    }

    // compose: count products from count times the recipe's materials; decompose: count items into their parts
    private void Reactor(ReactorType type, int itemId, int count)
    {
        ResNuclearFusionMessage reply = new ResNuclearFusionMessage();
        reply.Type = (int)type;
        List<ItemInfo> taken = new List<ItemInfo>();
        ItemInfo given = null;
        if (type == ReactorType.Compose)
        {
            ItemComposeConfig compose = _state.Config.itemComposeConfig.FindConfigById(itemId);
            if (compose != null)
            {
                foreach (RewardItem material in compose.SynthesisNeedItem)
                {
                    taken.Add(GameServerState.NewItemInfo(material.itemId, material.itemCount * count));
                }
                given = GameServerState.NewItemInfo(itemId, count);
            }
        }
        else
        {
            ItemDecomposeConfig decompose = _state.Config.itemDecomposeConfig.FindConfigById(itemId);
            if (decompose != null)
            {
                taken.Add(GameServerState.NewItemInfo(itemId, count));
                RewardItem part = decompose.DecompositionReceiveItem;
                given = GameServerState.NewItemInfo(part.itemId, part.itemCount * count);
            }
        }

        if (given == null || count <= 0)
        {
            reply.ReturnInfo = ReactorNoRecipe;
        }
        else if (!TakeItems(taken))
        {
            reply.ReturnInfo = ReactorLackItems;
        }
        else
        {
            GiveItems(new List<ItemInfo> { given });
            reply.ItemInfo = given;
        }
        Send(reply);
    }
}
