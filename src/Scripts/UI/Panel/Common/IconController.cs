/*
 * Drives a UISprite icon and an optional count label on the same GameObject. Each setter works out
 * an icon id, either the item id itself or one mapped through IconConfig for the chosen icon
 * system. It then takes the sprite name and atlas from ResourceConfig and writes the label if one
 * is bound. The item id and tips type that the setters store feed OnShowTips, so a setter should
 * run before tips are shown. Greying the icon swaps in a custom material, and ItemTipsParam pairs
 * an item id with a validity value.
 */
using UnityEngine;

public class IconController : MonoBehaviour {

    public UILabel labNum;
    public IconSystemId iconSystem = IconSystemId.None;
    public ItemTipsType tipsType;

    private UISprite _iconImg;
    private int _itemId;

    void Awake()
    {
        // Every setter writes to this cached sprite; when it is missing, Awake only logs, and only
        // when Global.DEBUG is set.
        _iconImg = GetComponent<UISprite>();
        if (_iconImg == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            return;
        }
    }

    public void SetIcon(ItemInfo item)
    {
        _itemId = item.ItemId;
        // With IconSystemId.None the item id doubles as the icon id; otherwise IconConfig maps the
        // (system, item) pair to an icon id.
        int iconId = iconSystem == IconSystemId.None ? _itemId : ConfigManager.Instance.IconConfig.GetIconId(iconSystem, _itemId);
        ResourceConfig configInfo = null;
        ResourceConfig.Resource resInfo = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out configInfo);
        // When no resource is found, the sprite keeps its previous name and atlas.
        if (resInfo != null)
        {
            _iconImg.spriteName = resInfo.iconSprite;
            _iconImg.atlas = configInfo.IconAtlas;
        }
        if (labNum != null)
        {
            // The count goes through language string 2004, used as a format pattern.
            labNum.text = string.Format(LanUtil.GetLanStr(2004), item.ItemCount.ToString());
            
        }
    }

    // 是否为整数
    public static bool IsInt(float v)
    {
        // The cast truncates toward zero, so 3.0 becomes 3 and equals v (true), while 2.5 becomes
        // 2 (false).
        int tmp = (int)v;
        return tmp == v;
    }

    public void SetIcon(int itemId, float itemCount = 0, string textFormat = null)
    {
        _itemId = itemId;
        int iconId = iconSystem == IconSystemId.None ? _itemId : ConfigManager.Instance.IconConfig.GetIconId(iconSystem, _itemId);
        ResourceConfig configInfo = null;
        ResourceConfig.Resource resInfo = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out configInfo);
        if (resInfo != null)
        {
            _iconImg.spriteName = resInfo.iconSprite;
            _iconImg.atlas = configInfo.IconAtlas;
        }
        if (labNum != null)
        {
            // textFormat is applied only to whole counts; a null format or a fractional count
            // falls back to the float's ToString, e.g. 2.5 shows as "2.5" even when a format is
            // given.
            labNum.text = textFormat == null || !IsInt(itemCount) ? itemCount.ToString() : string.Format(textFormat, itemCount);
        }
    }

    /*设置图标显示，增加了设置图标ID的方法*/
    public void SetIconEx(int itemId, float itemCount = 0, string textFormat = null, int iconId = 0)
    {
        _itemId = itemId;
        // An iconId of 0 means none was passed, so the same mapping as SetIcon applies.
        if (iconId == 0)
        {
            //不传入图标ID，逻辑与之前一样
            iconId = iconSystem == IconSystemId.None ? _itemId : ConfigManager.Instance.IconConfig.GetIconId(iconSystem, _itemId);
        }

        ResourceConfig configInfo = null;
        ResourceConfig.Resource resInfo = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out configInfo);
        if (resInfo != null)
        {
            _iconImg.spriteName = resInfo.iconSprite;
            _iconImg.atlas = configInfo.IconAtlas;
        }

        if (labNum != null)
        {
            labNum.text = textFormat == null || !IsInt(itemCount) ? itemCount.ToString() : string.Format(textFormat, itemCount);
        }
    }

    public void SetItem(int itemId, ItemTipsType tipType, string text = "")
    {
        _itemId = itemId;
        tipsType = tipType;
        ResourceConfig configInfo = null;
        // Looks up the Item resource type by the raw item id, with no icon system mapping; the
        // label is always overwritten, so the default empty text clears it.
        ResourceConfig.Resource resInfo = ResourceConfig.GetResource(ResourceConfig.ResourceType.Item, itemId, out configInfo);
        if (resInfo != null)
        {
            _iconImg.atlas = configInfo.IconAtlas;
            _iconImg.spriteName = resInfo.iconSprite;
        }
        if (labNum != null)
        {
            labNum.text = text;
        }
    }

    // 图片置灰
    public void SetDesaturate(bool isDesaturate)
    {
        // A non-null CustomMaterial counts as the greyed state, so a repeated call with the same
        // flag returns early without requesting another material.
        bool isDesaturated = _iconImg.CustomMaterial != null;
        if (isDesaturated == isDesaturate)
        {
            return;
        }
        if (isDesaturate)
        {
            // The grey material is derived from the sprite's current material.
            _iconImg.CustomMaterial = Singleton<UIManager>.Instance.GetDesaturateMaterial(_iconImg.material);
        }
        else
        {
            _iconImg.CustomMaterial = null;
        }
    }

    // resources下的图片, text 对应配置里第二个字段
    public void SetIconRaw(int iconId, string text = "")
    {
        ResourceConfig configInfo = null;
        ResourceConfig.Resource resInfo = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out configInfo);
        if (resInfo != null)
        {
            _iconImg.spriteName = resInfo.iconSprite;
            _iconImg.atlas = configInfo.IconAtlas;
        }
        // Empty or null text leaves the label's previous text in place.
        if (labNum != null && !string.IsNullOrEmpty(text))
        {
            labNum.text = text;
        }
    }

    public void OnShowTips()
    {
        // Uses the id from the last setter call; only SetItem updates tipsType, so the other
        // setters rely on the value set on the component.
        ItemIconInfo.ShowTipsPanel(this.tipsType, _itemId);
    }
}

/// <summary>
/// Plain value pair of an item id and its validity, set together by the constructor.
/// </summary>
public struct ItemTipsParam
{
    public int itemId;
    public int validity;

    public ItemTipsParam(int itemId, int validity)
    {
        this.itemId = itemId;
        this.validity = validity;
    }
}
