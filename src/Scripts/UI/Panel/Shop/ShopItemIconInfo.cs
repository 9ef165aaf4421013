/*
 * Renders one shop item slot: name, item icon, currency icon, price, sold-out mark and count. All
 * of these come from the ShopBaseInfo that ShopMgr holds for the item's ShopItemId. The slot keeps
 * the ShopItemInfo it last drew, so Index can identify the slot and a buy click can hand that item
 * to the owning ShopPanel.
 */
using UnityEngine;

/// <summary>
/// 店铺物品图标实体类
/// </summary>
public class ShopItemIconInfo : MonoBehaviour
{
    public UILabel shopItemName;         //商品名称
    public ItemIconInfo shopItem;          //商品图标对象
    public UISprite buyTypeSpr;         //购买类型对应的图标
    public UILabel priceLabel;               //价格文字
    public UISprite sellOutSpr;              //已售罄图标
    public UILabel countLabel;             //数量文字
    public ShopPanel shopPanel;          //父组件

    private ShopItemInfo _shopItemInfo; //店铺物品信息类
    /// <summary>
    /// Zero when no item has been set yet.
    /// </summary>
    public int Index { get { return _shopItemInfo != null ? _shopItemInfo.Index : 0; } }

    void Awake()
    {
        if (shopItemName == null
            || shopItem == null
            || buyTypeSpr == null
            || priceLabel == null
            || sellOutSpr == null
            || countLabel == null
            || shopPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("ShopItemIconInfo bind error! ");

            return;
        }
    }

    public void SetShopItem(ShopType shopType, ShopItemInfo shopItemInfo)
    {
        ShopMgr shopMgr = GameManager.Instance.Shop;
        ShopBaseInfo shopBaseInfo = shopMgr.GetShopBaseInfo(shopItemInfo.ShopItemId);
        // Without base info the slot keeps whatever item and visuals it had before.
        if (shopBaseInfo == null)
            return;

        _shopItemInfo = shopItemInfo;

        if (shopItemName != null)
        {
            shopItemName.text = LanUtil.GetLanStr(shopBaseInfo.CommodityName);
        }

        //道具图标信息
        shopItem.SetItemEx(shopBaseInfo.CommodityIcon);

        //购买类型
        int iconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.Shop, shopBaseInfo.PriceType);
        ResourceConfig resConfig;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
        // The currency sprite changes only when a resource config is found; otherwise the previous
        // icon stays.
        if (resConfig != null)
        {
            buyTypeSpr.atlas = resConfig.IconAtlas;
            buyTypeSpr.spriteName = resource.iconSprite;
        }

        //价格
        if (priceLabel != null)
        {
            priceLabel.text = string.Format(LanUtil.GetLanStr(2306), shopMgr.GetItemPrice(shopType, shopItemInfo));
            // The price color depends on whether ShopMgr's price check passes for this item's
            // index.
            if (!shopMgr.CheckItemPrice(shopType, _shopItemInfo.Index))
            {
                priceLabel.color = ColorConfig.Instance.GetColor(14);
            }
            else
            {
                priceLabel.color = ColorConfig.Instance.GetColor(13);
            }
        }

        if (sellOutSpr != null)
        {
            // The sold-out mark is shown only when ResNum is exactly zero.
            sellOutSpr.gameObject.SetActive((_shopItemInfo.ResNum == 0));
        }

        if (countLabel != null)
        {
            countLabel.text = string.Format(LanUtil.GetLanStr(2306), shopBaseInfo.ShopItemDetail.ItemCount);
        }
    }

    public void OnBuyClick()
    {
        // The click goes to ShopPanel.BuyItem, which chooses between the sold-out notice and the
        // buy panel.
        shopPanel.BuyItem(_shopItemInfo);
    }
}
