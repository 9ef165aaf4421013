/*
 * Keeps the player's bag as a list of item entries mirrored from the server and answers count and
 * lookup queries over it. A full list message replaces the whole list. Change messages replace
 * entries one item id at a time and raise an event with the count before the change. Selling is
 * checked locally against the item table, the bag and the copper cap before a request is sent; the
 * bag itself changes only when the server replies. The list is emptied on logout, and the bag is
 * reported unlocked on the first start.
 */
using System.Collections.Generic;

/// <summary>
/// 背包道具：玩家拥有的道具(ItemInfo，按道具 id 计数量)。
/// 道具只来自服务器：开始游戏前收到整个背包(ResItemListMessage)，之后收到数量变化了的道具(ResItemChangeMessage)。
/// 出售道具换铜钱(道具表的单价)，由服务器扣道具加铜钱。背包一开始就开启。登出时清空。
/// </summary>
public class ItemMgr : GameSystem
{
    /// <summary>
    /// Can hold several entries with the same item id; GetItemCount sums them while GetItemInfo
    /// returns only the first.
    /// </summary>
    private List<ItemInfo> _itemList = new List<ItemInfo>();

    /// <summary>某道具数量变化：道具，变化前的数量</summary>
    public event Callback<ItemInfo, int> OnItemInfoChangedEvent;

    /// <summary>收到整个背包</summary>
    public event Callback OnItemListReceivedEvent;

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResItemListMessage += OnResItemList;
        protocol.OnResItemChangeMessage += OnResItemChange;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResItemListMessage -= OnResItemList;
            net.Protocol.OnResItemChangeMessage -= OnResItemChange;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            // Reported only on the first start, and always as unlocked.
            Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Bag, true);
        }
    }

    public override void OnLogout()
    {
        _itemList.Clear();
    }

    private void OnResItemList(Message message)
    {
        // The received list replaces the field, so the previous list object is no longer updated.
        _itemList = ((ResItemListMessage)message).GetItemInfo();
        if (OnItemListReceivedEvent != null)
        {
            OnItemListReceivedEvent();
        }
    }

    // 变化后的数量：0 为没有了
    private void OnResItemChange(Message message)
    {
        List<ItemInfo> changes = ((ResItemChangeMessage)message).GetItemInfo();
        for (int i = 0; i < changes.Count; i++)
        {
            ItemInfo item = changes[i];
            // Only the first entry with this id is removed, and its count is taken as the old
            // count. Example: with entries of 3 and 2 and a change to 7, oldCount is 3, the 3
            // entry is replaced by the 7 entry, and the 2 entry stays.
            ItemInfo old = GetItemInfo(item.ItemId);
            int oldCount = old == null ? 0 : old.ItemCount;
            if (old != null)
            {
                _itemList.Remove(old);
            }
            // A count of 0 only removes the entry; the event still fires, with the new entry whose
            // count is 0.
            if (item.ItemCount > 0)
            {
                _itemList.Add(item);
            }
            if (OnItemInfoChangedEvent != null)
            {
                OnItemInfoChangedEvent(item, oldCount);
            }
        }
    }

    /// <summary>出售 count 个道具：数量不对、道具没有或卖后铜钱超出上限时不发请求</summary>
    public SellItemResult ReqSellItem(int itemId, int count)
    {
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.FindConfigById(itemId);
        int itemCount = GetItemCount(itemId);
        // Checked first, so an item the player doesn't own reports InvalidItemId even when count
        // is zero or negative.
        if (config == null || itemCount == 0)
        {
            return SellItemResult.InvalidItemId;
        }
        if (count <= 0)
        {
            return SellItemResult.SellAmountTooSmall;
        }
        if (count > itemCount)
        {
            return SellItemResult.SellAmountTooLarge;
        }
        // Summed in long so a large price times count can't wrap. Example: gold 2,147,483,000 plus
        // price 100 × 10 gives 2,147,484,000, which is above int.MaxValue 2,147,483,647, so the
        // result is ExceedMaxGold.
        long gold = (long)Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Gold + (long)config.Price * count;
        if (gold > int.MaxValue)
        {
            return SellItemResult.ExceedMaxGold;
        }

        ReqSellItemMessage msg = new ReqSellItemMessage();
        msg.ItemId = itemId;
        msg.Count = count;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
        return SellItemResult.Success;
    }

    /// <summary>道具的说明：给了说明(语言表 id)时用它，否则用道具表的说明</summary>
    public static string GetItemDescription(int itemId, int desc)
    {
        // A desc of 0 means none was given, so the item table's description is used. If the item
        // has no config, or its description id is also 0, the result is an empty string.
        if (desc == 0)
        {
            ItemConfig config = Singleton<ConfigManager>.Instance.Item.FindConfigById(itemId);
            desc = config == null ? 0 : config.ItemDescribe;
        }
        return desc == 0 ? string.Empty : LanUtil.GetLanStr(desc);
    }

    /// <summary>某种道具的总数量(同一道具可能分几格)</summary>
    public int GetItemCount(int itemId)
    {
        int count = 0;
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (_itemList[i].ItemId == itemId)
            {
                count += _itemList[i].ItemCount;
            }
        }
        return count;
    }

    /// <summary>某种道具(第一格)，没有时为 null</summary>
    public ItemInfo GetItemInfo(int itemId)
    {
        for (int i = 0; i < _itemList.Count; i++)
        {
            if (_itemList[i].ItemId == itemId)
            {
                return _itemList[i];
            }
        }
        return null;
    }

    /// <summary>某一大类(ItemConfig.ItemBaseType)的道具</summary>
    public List<ItemInfo> GetItemListByType(ItemBaseType type)
    {
        List<ItemInfo> result = new List<ItemInfo>();
        ItemConfigs configs = Singleton<ConfigManager>.Instance.Item;
        for (int i = 0; i < _itemList.Count; i++)
        {
            ItemConfig config = configs.FindConfigById(_itemList[i].ItemId);
            // Items with no config row are left out.
            if (config != null && config.ItemBaseType == (int)type)
            {
                result.Add(_itemList[i]);
            }
        }
        return result;
    }

    /// <summary>再得到 addCount 个后是否超过该道具的数量上限(Maxcount，0 为不限)</summary>
    public bool IsExceedMaxCount(int itemId, int addCount)
    {
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.FindConfigById(itemId);
        // A missing config or a cap of 0 or less means no cap. Example: with a cap of 99 and 95
        // held, adding 4 gives 99 and is allowed, while adding 5 gives 100 and exceeds the cap.
        if (config == null || config.Maxcount <= 0)
        {
            return false;
        }
        return GetItemCount(itemId) + addCount > config.Maxcount;
    }
}
