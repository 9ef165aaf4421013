/*
 * Shows one selectable item for a gang wish. SetItem stores the id and shows how many the player
 * owns. A click raises SelectEvent with the icon's item id to whoever subscribed.
 */
using UnityEngine;

/// <summary> 公会祈愿道具选择项 </summary>
public class SelectWishItem : MonoBehaviour
{
    public event Callback<int> SelectEvent;

    public ItemIconInfo itemInfo = null;
    public UIButton btnSelect = null;

    private int _itemId = 0;

    public int ItemId { get { return _itemId; } }

    private void Awake()
    {
        if (null == btnSelect && Global.DEBUG)
        {
            Debug.LogError("SelectWishItem component not bind!");
        }
        EventDelegate.Add(btnSelect.onClick, OnSelectItem);
    }

    /// <summary> 设置为对应itemId </summary>
    public void SetItem(int itemId)
    {
        _itemId = itemId;
        // The owned count is read once, when SetItem is called, and is not updated afterwards.
        int count = GameManager.Instance.ItemMgr.GetItemCount(itemId);
        itemInfo.SetItem(itemId, count, null, 0);
    }

    private void OnSelectItem()
    {
        // With no subscribers, a click does nothing.
        if (null != SelectEvent)
        {
            SelectEvent(itemInfo.ItemId);
        }
    }
}
