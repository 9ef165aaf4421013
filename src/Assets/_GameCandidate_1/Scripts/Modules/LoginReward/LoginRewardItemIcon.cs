/*
 * Shows one gift in a day cell: UpdateItem passes the gift's id and count to the item icon, then
 * sets the name label from that item's config entry.
 */
using UnityEngine;

public class LoginRewardItemIcon : MonoBehaviour
{
    public ItemIconInfo item;
    public UILabel itemName;
    
    void Awake()
    {
        if (item == null || itemName == null)
        {
            if (Global.DEBUG) Debug.LogWarning("LoginRewardItemIcon bind error");
            return;
        }
    }

    public void UpdateItem(Gift gift)
    {
        item.SetItem(gift.id, gift.count);

        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(gift.id);
        itemName.text = LanUtil.GetLanStr(config.ItemName);
    }
    
}
