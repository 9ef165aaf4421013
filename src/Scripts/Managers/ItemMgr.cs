using System.Collections.Generic;

/// <summary>
/// 背包道具：玩家拥有的道具(ItemInfo，按道具 id 计数量)。
/// 道具只来自服务器；树中没有背包道具的消息，所以背包是空的。登出时清空。
/// </summary>
public class ItemMgr : GameSystem
{
    private List<ItemInfo> _itemList = new List<ItemInfo>();

    /// <summary>某道具数量变化：道具，变化前的数量</summary>
    public event Callback<ItemInfo, int> OnItemInfoChangedEvent;

    /// <summary>收到整个背包</summary>
    public event Callback OnItemListReceivedEvent;

    public override void OnLogout()
    {
        _itemList.Clear();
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
        if (config == null || config.Maxcount <= 0)
        {
            return false;
        }
        return GetItemCount(itemId) + addCount > config.Maxcount;
    }
}
