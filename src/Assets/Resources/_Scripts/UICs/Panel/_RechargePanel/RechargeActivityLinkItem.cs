/*
 * Shows one recharge activity link from its config entry: a character portrait, an optional item
 * icon and an optional localized reward name.
 */
using UnityEngine;

public class RechargeActivityLinkItem : MonoBehaviour
{
    public PortraitController activityImg;
    public ItemIconInfo itemIcon;
    public UILabel rewardItemName;

    void Awake()
    {
        if (activityImg == null || itemIcon == null || rewardItemName == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("RechargeActivityLinkItem component not bind!");
            }
        }
    }

    void OnDestroy()
    {
    }

    /// <summary>
    /// For both the item id and the reward name id, 0 hides that element, and any other value shows
    /// and fills it. For example, itemId 0 with a nonzero rewardNameId shows the name but no icon.
    /// </summary>
    public void UpdateActivityLink(int id)
    {
        var info = Singleton<ConfigManager>.Instance.RechargeActivityConfig.GetConfigById(id);
        activityImg.SetPortrait(PortraitController.ResourceConfigType.CharacterResourceConfig, ResourceConfig.ResourceType.None, info.IconInfo.imgID);
        var itemId = info.IconInfo.itemId;
        
        if (itemId != 0)
        {
            itemIcon.gameObject.SetActive(true);
            itemIcon.SetItemEx(info.IconInfo.itemId);
        }
        else
        {
            itemIcon.gameObject.SetActive(false);
        }
        var rewardNameId = info.IconInfo.rewardNameId;
        if (rewardNameId != 0)
        {
            rewardItemName.gameObject.SetActive(true);
            rewardItemName.text = LanUtil.GetLanStr(info.IconInfo.rewardNameId);
        }
        else
        {
            rewardItemName.gameObject.SetActive(false);
        }
    }
}
