/*
 * One selectable entry in the reactor list: it shows an item with the player's held count from
 * ItemMgr and passes its id to ReactorPanel when selected. SetItem changes the item, while
 * UpdateItemCount only refreshes the count for the current one.
 */
using UnityEngine;

public class ReactorItem : MonoBehaviour
{
    public ItemIconInfo itemInfo;
    public ReactorPanel reactorPanel;

    private int _itemId;

    void Awake()
    {
        if (itemInfo == null
            || reactorPanel == null)
        {
            if (Global.DEBUG) Debug.LogWarning("ReactorItem bind error");
            return;
        }
    }  

    public void OnSelectItem()
    {
        // Sends the id stored by the last SetItem; this is 0 if SetItem has not run.
        reactorPanel.OnSelectItem(_itemId);
    }

    public void SetItem(int itemId)
    {
        _itemId = itemId;
        int itemCount = GameManager.Instance.ItemMgr.GetItemCount(_itemId);
        itemInfo.SetItem(itemId, itemCount);
    }

    public void UpdateItemCount()
    {
        int itemCount = GameManager.Instance.ItemMgr.GetItemCount(_itemId);
        itemInfo.SetItem(_itemId, itemCount);
    }

    public int ItemId
    {
        get
        {
            return _itemId;
        }
    }
}
