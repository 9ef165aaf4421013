/*
 * A clickable item icon that shows an item's sprite, its localized name and either a count or an
 * owned/needed label. Every SetItem and SetItemEx overload funnels into Show. Show stores the id,
 * count, tips parameter and validity, then calls UpdateIcon to fill the name and the sprite from
 * config. Awake binds the click once, and OnShowTips passes the stored state to the static
 * ShowTipsPanel. ShowTipsPanel maps an ItemTipsType to a panel and can also be called without any
 * icon.
 */
using UnityEngine;

/// <summary>
/// 道具图标：显示道具的图标、名称、数量，点击弹出道具提示
/// </summary>
public class ItemIconInfo : MonoBehaviour
{
    public UISprite icon;
    public UILabel labNum;
    public UILabel labName;
    public ItemIconType iconType = ItemIconType.Simple;
    public ItemTipsType tipsType = ItemTipsType.SimpleTips;

    private int _itemId;
    private int _itemCount;
    private object _tipsParam;
    private int _validity;
    private bool _isBind;

    /// <summary>
    /// If no sprite is assigned, the UISprite on this object is used. If there is none at all, no
    /// click is bound and _isBind stays false, so clicks are ignored.
    /// </summary>
    void Awake()
    {
        if (icon == null)
        {
            icon = GetComponent<UISprite>();
        }
        if (icon == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ItemIconInfo bind error");
            }
            return;
        }
        // The button is looked up on this object first, then on the icon's object. With no button,
        // no handler is added, yet _isBind still becomes true.
        UIButton btn = GetComponent<UIButton>();
        if (btn == null)
        {
            btn = icon.GetComponent<UIButton>();
        }
        if (btn != null)
        {
            EventDelegate.Add(btn.onClick, OnShowTips);
        }
        _isBind = true;
    }

    public ItemIconType IconType
    {
        get { return iconType; }
        set { iconType = value; }
    }

    /// <summary>
    /// Type and IconType are two names for the same iconType value.
    /// </summary>
    public ItemIconType Type
    {
        get { return iconType; }
        set { iconType = value; }
    }

    public ItemTipsType TipsType
    {
        get { return tipsType; }
        set { tipsType = value; }
    }

    public int ItemId
    {
        get { return _itemId; }
    }

    public int ItemCount
    {
        get { return _itemCount; }
    }

    public void SetItem(int itemId, int itemCount = 0, object tipsParam = null, int validity = 0)
    {
        Show(false, default(IconSystemId), itemId, itemCount, 0, tipsParam, validity);
    }

    /// <summary>
    /// Passes count 0 and needCount 0, so the count label is hidden.
    /// </summary>
    public void SetItem(int itemId, object tipsParam, int validity = 0)
    {
        Show(false, default(IconSystemId), itemId, 0, 0, tipsParam, validity);
    }

    public void SetItem(int itemId, int itemCount, int needCount, object tipsParam = null, int validity = 0)
    {
        Show(false, default(IconSystemId), itemId, itemCount, needCount, tipsParam, validity);
    }

    // needCount > 0 时数量显示为 拥有/需要
    public void SetItem(IconSystemId iconSystem, int itemId, int itemCount = 0, int needCount = 0, object tipsParam = null, int validity = 0)
    {
        Show(true, iconSystem, itemId, itemCount, needCount, tipsParam, validity);
    }

    /// <summary>
    /// State is stored before drawing, so a later click uses whatever the most recent overload set.
    /// </summary>
    void Show(bool byIconSystem, IconSystemId iconSystem, int itemId, int itemCount, int needCount, object tipsParam, int validity)
    {
        _itemId = itemId;
        _itemCount = itemCount;
        _tipsParam = tipsParam;
        _validity = validity;

        UpdateIcon(byIconSystem, iconSystem, itemId);
        if (labNum != null)
        {
            // With needCount 5, a count of 3 shows "3/5", and even "0/5" stays visible. With
            // needCount 0, a count of 0 hides the label and a count of 7 shows "7".
            if (needCount > 0)
            {
                labNum.text = string.Format("{0}/{1}", itemCount, needCount);
                labNum.gameObject.SetActive(true);
            }
            else
            {
                labNum.text = itemCount.ToString();
                labNum.gameObject.SetActive(itemCount > 0);
            }
        }
    }

    // HasNum 类型显示 拥有/需要，否则只显示数量
    public void SetItemEx(int itemId, int itemCount = 0, int validity = 0)
    {
        // In HasNum mode the itemCount argument is treated as the needed amount, and the owned
        // amount comes from ItemUtil.GetItemCount. For example, owning 2 and passing 10 shows
        // "2/10". Passing 0 falls through to the plain display, which hides the label.
        if (iconType == ItemIconType.HasNum && itemCount > 0)
        {
            Show(false, default(IconSystemId), itemId, ItemUtil.GetItemCount(itemId), itemCount, null, validity);
        }
        else
        {
            Show(false, default(IconSystemId), itemId, itemCount, 0, null, validity);
        }
    }

    void UpdateIcon(bool byIconSystem, IconSystemId iconSystem, int itemId)
    {
        // Without a config the name label is cleared, but the sprite lookup still runs.
        ItemConfig config = Singleton<ConfigManager>.Instance.Item.GetConfigById(itemId);
        if (labName != null)
        {
            labName.text = config == null ? string.Empty : LanUtil.GetLanStr(config.ItemName);
        }
        if (icon == null)
        {
            return;
        }
        ResourceConfig configInfo = null;
        ResourceConfig.Resource resInfo;
        // The item path looks up an Item resource directly by item id. The icon-system path first
        // maps (iconSystem, itemId) to an icon id through IconConfig, then looks up an Icon
        // resource.
        if (!byIconSystem)
        {
            resInfo = ResourceConfig.GetResource(ResourceConfig.ResourceType.Item, itemId, out configInfo);
        }
        else
        {
            int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(iconSystem, itemId);
            resInfo = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out configInfo);
        }
        // If no resource is found, the atlas and sprite are left as they were, so the previous
        // item's picture stays.
        if (resInfo != null)
        {
            icon.atlas = configInfo.IconAtlas;
            icon.spriteName = resInfo.iconSprite;
        }
    }

    void OnShowTips()
    {
        // Item id 0 means nothing has been set, so the click does nothing.
        if (!_isBind || _itemId == 0)
        {
            return;
        }
        ShowTipsPanel(tipsType, _itemId, _validity, _tipsParam);
    }

    public static void ShowTipsPanel(ItemTipsType tipsType, int itemId, int validity = 0, object param = null)
    {
        PanelType panelType;
        switch (tipsType)
        {
            case ItemTipsType.SimpleTips:
                panelType = PanelType.SimpleItemTipsPanel;
                break;
            case ItemTipsType.DetailTips:
                panelType = PanelType.ItemTipPanel;
                break;
            case ItemTipsType.SpecialTips:
                panelType = PanelType.SpecialItemTipsPanel;
                break;
            case ItemTipsType.GirlItemTips:
                panelType = PanelType.GirlItemTipPanel;
                break;
            case ItemTipsType.BagItemTips:
                panelType = PanelType.BagItemTipsPanel;
                break;
            case ItemTipsType.SimpleRewardListTips:
                panelType = PanelType.TotalRewardTipsPanel;
                break;
            default:
                return;
        }
        // A null param becomes a new ItemTipsParam built from itemId and validity. A non-null
        // param is passed unchanged, so itemId and validity are then not used. Tip types not
        // listed return before anything opens.
        Singleton<UIManager>.Instance.OpenPanel(panelType, false, param ?? new ItemTipsParam(itemId, validity), null);
    }
}
