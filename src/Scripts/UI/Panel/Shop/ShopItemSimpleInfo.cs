/*
 * Shows an item's localized name and icon for a given item id, as used in the preview list. An id
 * with no ItemConfig entry leaves the previous name and icon unchanged.
 */
using UnityEngine;

/// <summary>
/// 仅就商品名称和商品图标信息class
/// </summary>
public class ShopItemSimpleInfo : MonoBehaviour
{
    public UILabel itemNameLabel;       //商品名label
    public ItemIconInfo itemIcon;               //商品图标

    void Awake()
    {
        if (itemNameLabel == null
            || itemIcon == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("ShopItemSimpleInfo bind error");

            return;
        }
    }

    public void UpdateShopItemInfo(int itemId)
    {
        ItemConfig config = ConfigManager.Instance.Item.GetConfigById(itemId);
        if (config == null)
            return;

        itemNameLabel.text = LanUtil.GetLanStr(config.ItemName);
        itemIcon.SetItemEx(itemId);
    }
}
