/*
 * Drives the panel of one shop, chosen by shopType: its items, discount, refresh countdown and
 * forced refresh cost. Awake subscribes to ShopMgr and player attribute events, and each handler
 * ignores calls while the panel is closed or for another shop type. On opening, the panel renders
 * cached shop info or asks ShopMgr for it. It subscribes to the refresh timer only while open,
 * tracked by _isRegistShopRefreshTimeUpdateEvent. Item views are pooled from templateShopItem, and
 * purchase and refresh actions go back through ShopMgr.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 店铺面板信息实体类
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ShopPanel : MonoBehaviour
{
    /// <summary>
    /// Which shop this panel shows. Events for other shop types are ignored, and currency matching
    /// and tip texts depend on this value.
    /// </summary>
    public ShopType shopType;

    public UILabel refreshLabel;				//刷新时间
    public UILabel forceRefreshInfoLabel;//强制刷新信息
    public UISprite forceRefreshSpr;       //充值刷新图
    public UILabel refreshCardNum;         //刷新卡数量
    public UISprite refreshCardSpr;        //刷新卡图标
    public GameObject freeRefreshObj;   //免费刷新对象
    public GameObject notFreeRefreshObj;//收费刷新对象

    public UISprite discountSpr;               //折扣图标
    public UILabel discountText;               //折扣文字
    public OpenClosePanel sellOutPopNotice;    //已售完弹出框

    public UIGridSpec shopItemGrid;					//隶属于该商店的售卖物品列表
    public ShopItemIconInfo templateShopItem;    //隶属于该商店的商品信息模板

    /// <summary>
    /// True while OnShopRefreshTimeUpdate is subscribed, so the close and destroy paths remove it
    /// only once.
    /// </summary>
    private bool _isRegistShopRefreshTimeUpdateEvent;
    /// <summary>
    /// Shop last rendered by UpdateShop. It stays null until data arrives, and the refresh, timer
    /// and currency handlers return early until then.
    /// </summary>
    private ShopInfo _curShop;
    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Item view pool. The template is its first entry, and entries are only ever added.
    /// </summary>
    private List<ShopItemIconInfo> _shopItemIconList = new List<ShopItemIconInfo>();

    void Awake()
    {
        if (shopItemGrid == null
            || refreshLabel == null
            || forceRefreshSpr == null
            || forceRefreshInfoLabel == null
            || sellOutPopNotice == null
            || discountSpr == null
            || discountText == null
            || templateShopItem == null
            || refreshCardNum == null
            || refreshCardSpr == null
            || freeRefreshObj == null
            || notFreeRefreshObj == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning(shopType + " shop panel bind error");

            return;
        }

        GameManager gameManager = GameManager.Instance;
        ShopMgr shopMgr = gameManager.Shop;
        shopMgr.BaseInfoChangedEvent += OnBaseInfoChanged;
        shopMgr.OnShopInfoChangedEvent += OnShopInfoChanged;
        shopMgr.ShopDiscountChangedEvent += OnShopInfoChanged;
        shopMgr.OnShopRefreshStateChangedEvent += OnShopRefreshStateChanged;
        shopMgr.OnShopItemChangeEvent += OnShopItemChange;
        gameManager.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

        // The sold-out notice and discount badge start hidden. UpdateShop shows the badge only
        // when there is a discount.
        sellOutPopNotice.Close(false);
        discountSpr.gameObject.SetActive(false);

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        _openClosePanel.OnCloseStartEvent += OnCloseStart;

        InitShopItemInfo();
    }

    void InitShopItemInfo()
    {
        shopItemGrid.sorting = UIGridSpec.Sorting.Alphabetic;
        // The template starts hidden. UpdateShop activates it when the shop has at least one item,
        // because it doubles as the first slot.
        templateShopItem.gameObject.SetActive(false);
        _shopItemIconList.Add(templateShopItem);
    }


    /// <summary>
    /// Removes every ShopMgr and player handler added in Awake, plus the refresh timer handler if
    /// it is still registered.
    /// </summary>
    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            ShopMgr shopMgr = gameManager.Shop;
            shopMgr.BaseInfoChangedEvent -= OnBaseInfoChanged;
            shopMgr.OnShopInfoChangedEvent -= OnShopInfoChanged;
            shopMgr.ShopDiscountChangedEvent -= OnShopInfoChanged;
            shopMgr.OnShopItemChangeEvent -= OnShopItemChange;
            shopMgr.OnShopRefreshStateChangedEvent -= OnShopRefreshStateChanged;
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            if (_isRegistShopRefreshTimeUpdateEvent)
            {
                gameManager.Shop.OnShopRefreshTimeUpdateEvent -= OnShopRefreshTimeUpdate;
                _isRegistShopRefreshTimeUpdateEvent = false;
            }
        }
    }

    /// <summary>
    /// Maps a player attribute to the currency this shop uses; only a matching pair reaches
    /// OnCurrencyChange. For example, a Gold change while this is the ArenaShop leaves the currency
    /// at None and does nothing, while Gold or Soul changes in the PuyuanShop go through.
    /// </summary>
    void OnPlayerAttributeChanged(PlayerAttributeType attributeType, int changeValue)
    {
        if (!_openClosePanel.IsOpened)
            return;

        CurrencyType currentType = CurrencyType.None;
        if(attributeType == PlayerAttributeType.Gold && shopType == ShopType.PuyuanShop)
        {
            currentType = CurrencyType.Gold;
        }
        else if(attributeType == PlayerAttributeType.Soul && shopType == ShopType.PuyuanShop)
        {
            currentType = CurrencyType.Soul;
        }
        else if(attributeType == PlayerAttributeType.ArenaPoint && shopType == ShopType.ArenaShop)
        {
            currentType = CurrencyType.ArenaPoint;
        }
        else if (attributeType == PlayerAttributeType.Contribution && shopType == ShopType.GangShop)
        {
            currentType = CurrencyType.GangContributePoint;
        }
        else if (attributeType == PlayerAttributeType.TrialPoint && shopType == ShopType.SoulTrialShop)
        {
            currentType = CurrencyType.SoulTrialPoint;
        }
        else if (attributeType == PlayerAttributeType.RankPoint && shopType == ShopType.RankingShop)
        {
            currentType = CurrencyType.RankPoint;
        }
        else if (attributeType == PlayerAttributeType.WorldBossPoint && shopType == ShopType.WorldBossShop)
        {
            currentType = CurrencyType.WorldBossPoint;
        }

        if (currentType != CurrencyType.None)
            OnCurrencyChange(currentType);
    }

    void OnPanelStartOpen(object param)
    {
        ShopMgr shopMgr = GameManager.Instance.Shop;
        ShopInfo shopInfo = shopMgr.FindShopInfo(shopType);
        // With no cached info the shop is only requested here, not drawn. The item list is drawn
        // solely by UpdateShop, which the change handlers also call.
        if (shopInfo == null)
        {
            shopMgr.ReqShopInfo(shopType);
        }
        else
        {
            UpdateShop(shopInfo);
        }

        // The refresh card icon and count are set on every opening, whether or not shop info
        // exists yet. A missing refresh item shows a count of 0.
        int iconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.Shop, ShopMgr.GetRefreshShopItemId(shopType));
        ResourceConfig resConfig;
        ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
        if (resConfig != null)
        {
            refreshCardSpr.atlas = resConfig.IconAtlas;
            refreshCardSpr.spriteName = resource.iconSprite;
        }

        ItemInfo itemInfo = ShopMgr.GetRefreshShopItem(shopType);
        refreshCardNum.text = string.Format(LanUtil.GetLanStr(2306), itemInfo == null ? 0 : itemInfo.ItemCount);

        // Added on each opening and removed in OnCloseStart, so the countdown label updates only
        // while the panel is open.
        shopMgr.OnShopRefreshTimeUpdateEvent += OnShopRefreshTimeUpdate;
        _isRegistShopRefreshTimeUpdateEvent = true;
    }

    void OnCloseStart()
    {
        if (_isRegistShopRefreshTimeUpdateEvent)
        { 
            GameManager.Instance.Shop.OnShopRefreshTimeUpdateEvent -= OnShopRefreshTimeUpdate;
            _isRegistShopRefreshTimeUpdateEvent = false;
        }
    }

    void OnShopRefreshTimeUpdate()
    {
        if (_curShop == null) 
            return;

        System.Text.StringBuilder builder = Global.defaultStringBuilder;
        builder.Clear();
        // The remaining refresh time RefreshCD is formatted with TimeToString2 into a localized
        // line.
        refreshLabel.text = string.Format(LanUtil.GetLanStr(3701), _curShop.RefreshCD.TimeToString2());
    }
    
    void OnBaseInfoChanged()
    {
        if (!_openClosePanel.IsOpened)
            return;

        // FindShopInfo may return null, in which case the panel keeps what it already shows.
        ShopInfo shopInfo = GameManager.Instance.Shop.FindShopInfo(shopType);
        if (shopInfo != null)
        {
            UpdateShop(shopInfo);
        }
    }

    /// <summary>
    /// Also registered for ShopDiscountChangedEvent, so a discount change redraws the whole shop,
    /// not just the badge.
    /// </summary>
    void OnShopInfoChanged(ShopType type)
    {
        if (!_openClosePanel.IsOpened || type != shopType)
            return;

        ShopMgr shopMgr = GameManager.Instance.Shop;
        ShopInfo shopInfo = shopMgr.GetShopInfo(shopType);
        UpdateShop(shopInfo);
    }

    void OnShopItemChange(ShopType type, ShopItemInfo info)
    {
        if (!_openClosePanel.IsOpened || type != shopType)
            return;

        UpdateShopItem(info);
    }

    /// <summary>
    /// Switches the refresh area between its free and paid versions. In the paid version the card
    /// count comes from the player's items. Without soul refresh, the cost line shows the card at
    /// cost 1, colored by whether any card is owned. With soul refresh, it shows the card while one
    /// is owned and otherwise the soul amount, colored by whether a soul refresh is possible.
    /// </summary>
    void OnShopRefreshStateChanged(ShopType type)
    {
        if (!_openClosePanel.IsOpened || type != shopType)
            return;

        if (_curShop != null && !_curShop.IsFreeRefresh)
        {
            GameManager gameManager = GameManager.Instance;
            notFreeRefreshObj.gameObject.SetActive(true);
            freeRefreshObj.gameObject.SetActive(false);

            ItemInfo refreshItemInfo = ShopMgr.GetRefreshShopItem(type);
            int refreshItemID = ShopMgr.GetRefreshShopItemId(type);
            // The count comes from ItemMgr by item id, not from the ItemInfo fetched just above.
            int itemCount = gameManager.ItemMgr.GetItemCount(refreshItemID);

            refreshCardNum.text = string.Format(LanUtil.GetLanStr(2306), itemCount);

            if (!_curShop.IsEnableSoulRefresh)
            {
                //不开通原力充值刷新
                int iconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.Shop, refreshItemInfo != null ? refreshItemInfo.ItemId : ShopMgr.GetRefreshShopItemId(type));
                ResourceConfig resConfig;
                ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
                if (resConfig != null)
                {
                    forceRefreshSpr.atlas = resConfig.IconAtlas;
                    forceRefreshSpr.spriteName = resource.iconSprite;
                }

                forceRefreshInfoLabel.text = string.Format(LanUtil.GetLanStr(2306), 1);
                forceRefreshInfoLabel.color = ColorConfig.Instance.GetColor(itemCount > 0 ? 13 : 14);
            }
            else
            {
                if (itemCount > 0)
                {
                    int iconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.Shop, refreshItemInfo.ItemId);
                    ResourceConfig resConfig;
                    ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
                    if (resConfig != null)
                    {
                        forceRefreshSpr.atlas = resConfig.IconAtlas;
                        forceRefreshSpr.spriteName = resource.iconSprite;
                    }

                    forceRefreshInfoLabel.text = string.Format(LanUtil.GetLanStr(2306), 1);
                    forceRefreshInfoLabel.color = ColorConfig.Instance.GetColor(13);
                }
                else
                {
                    // This icon is looked up by the fixed key 4 rather than by the refresh item.
                    int iconId = ConfigManager.Instance.IconConfig.GetIconId(IconSystemId.Shop, 4);
                    ResourceConfig resConfig;
                    ResourceConfig.Resource resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon, iconId, out resConfig);
                    if (resConfig != null)
                    {
                        forceRefreshSpr.atlas = resConfig.IconAtlas;
                        forceRefreshSpr.spriteName = resource.iconSprite;
                    }

                    forceRefreshInfoLabel.text = string.Format(LanUtil.GetLanStr(2306), ShopMgr.GetRefreshShopSoulNum(type));
                    int colorId = gameManager.Shop.CanForceRefreshShop(type, RefreshShopType.Soul) ? 13 : 14;
                    forceRefreshInfoLabel.color = ColorConfig.Instance.GetColor(colorId);
                }
            }
        }
        else
        {
            notFreeRefreshObj.gameObject.SetActive(false);
            freeRefreshObj.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// Redraws the refresh area first, since its colors depend on currency held. When the currency
    /// belongs to this shop type, it then redraws every item of the current shop so each price
    /// color is recomputed.
    /// </summary>
    void OnCurrencyChange(CurrencyType currencyType)
    {
        if (_curShop == null)
            return;

        OnShopRefreshStateChanged(shopType);

        if ((currencyType == CurrencyType.Soul || currencyType == CurrencyType.Gold) && shopType == ShopType.PuyuanShop
            || currencyType == CurrencyType.ArenaPoint && shopType == ShopType.ArenaShop
            || currencyType == CurrencyType.GangContributePoint && shopType == ShopType.GangShop
            || currencyType == CurrencyType.SoulTrialPoint && shopType == ShopType.SoulTrialShop
            || currencyType == CurrencyType.RankPoint && shopType == ShopType.RankingShop
            || currencyType == CurrencyType.WorldBossPoint && shopType == ShopType.WorldBossShop)
        {
            List<ShopItemInfo> shopItemList = _curShop.ItemList;
            for (int i = 0; i < shopItemList.Count; i++)
            {
                UpdateShopItem(shopItemList[i]);
            }
        }
    }

    //刷新店铺里面的东西
    void UpdateShop(ShopInfo shop)
    {
        _curShop = shop;
        // Clears ShopMgr's Puyuan changed flag each time the Puyuan shop is drawn.
        if (shopType == ShopType.PuyuanShop)
        {
            GameManager.Instance.Shop.ClearPuyuanShopInfoChangedFlag();
        }

        UIManager uiManager = UIManager.Instance;
        // An open buy dialog is closed, because the item list it was opened from is about to be
        // redrawn.
        if (uiManager.IsPanelOpend(PanelType.BuyItemPanel))
            uiManager.ClosePanel(PanelType.BuyItemPanel, false);


        // The gap between pool size and item count, used only to grow the pool. For example, a
        // pool of 1 and 6 items gives 5 clones under the grid, each with unit scale and the
        // template's rotation.
        int count = Mathf.Abs(_shopItemIconList.Count - _curShop.ItemList.Count);
        if (_shopItemIconList.Count < _curShop.ItemList.Count)
        {
            Transform templateTrans = templateShopItem.transform;
            Transform shopTrans = shopItemGrid.transform;

            for (int i = 0; i < count; i++)
            {
                ShopItemIconInfo shopItemInfo = Object.Instantiate(templateShopItem, templateTrans.position, templateTrans.rotation) as ShopItemIconInfo;
                Transform trans = shopItemInfo.transform;
                trans.parent = shopTrans;
                trans.localScale = Vector3.one;
                trans.localRotation = templateTrans.localRotation;

                _shopItemIconList.Add(shopItemInfo);
            }
        }

        for (int i = 0; i < _shopItemIconList.Count; i++)
        {
            ShopItemIconInfo info = _shopItemIconList[i];
            // Pool entries beyond the item count are hidden, not destroyed, so a later, larger
            // list can reuse them.
            if(i >= _curShop.ItemList.Count)
            {
                info.gameObject.SetActive(false);
                continue;
            }

            ShopItemInfo shopItemInfo = _curShop.ItemList[i];
            info.gameObject.SetActive(true);
            // Names are set to the index for the grid's Alphabetic sorting.
            info.name = i.ToString();
            info.SetShopItem(shopType, shopItemInfo);
        }

        shopItemGrid.Reposition();

        // A DiscountNum of 10000 or more hides the badge. Smaller values are scaled by 0.001, so
        // 8000 reaches the text format as 8.
        if (_curShop.DiscountNum >= 10000)
        {
            discountSpr.gameObject.SetActive(false);
        }
        else
        {
            discountSpr.gameObject.SetActive(true);
            discountText.text = string.Format(LanUtil.GetLanStr(3706), _curShop.DiscountNum * 0.0001f * 10);
        }

        // The refresh area is redrawn last, after _curShop has been replaced.
        OnShopRefreshStateChanged(shopType);
    }


    /// <summary>
    /// Finds the pooled slot whose Index matches and redraws only that slot; the loop stops at the
    /// first match.
    /// </summary>
    void UpdateShopItem(ShopItemInfo shopItemInfo)
    {
        for (int i = 0; i < _shopItemIconList.Count; i++)
        {
            ShopItemIconInfo info = _shopItemIconList[i];
            if (info.Index == shopItemInfo.Index)
            {
                info.SetShopItem(shopType, shopItemInfo);
                break;
            }
        }
    }
    
    /// <summary>
    /// Decides what a refresh click does. A free refresh is requested at once. A paid one is
    /// refused with a notice when RefreshCD is 60 or less. Otherwise it is requested if ShopMgr
    /// allows it: the check uses refresh items when soul refresh is off, and RefreshShopType.None
    /// when it is on. A failed check shows a shop-specific tip or the soul recharge notice.
    /// </summary>
    public void ForceRefreshShop()
    {
        if (_curShop == null)
            return;

        ShopMgr shopMgr = GameManager.Instance.Shop;
        if (_curShop.IsFreeRefresh)
        {
            shopMgr.ReqRefreshShop(shopType);
        }
        else
        {
            if (_curShop.RefreshCD <= 60f)
            {
                sellOutPopNotice.Open(false, LanUtil.GetLanStr(3707));
            }
            else
            {
                if (!_curShop.IsEnableSoulRefresh)
                {
                    if (shopMgr.CanForceRefreshShop(shopType, RefreshShopType.Item))
                    {
                        shopMgr.ReqRefreshShop(shopType);
                    }
                    else
                    {
                        // Tip text depends on the shop type. ArenaShop and SoulTrialShop share one
                        // text, and any type not listed gets the last one.
                        string text = string.Empty;
                        if (shopType == ShopType.PuyuanShop)
                        {
                            text = LanUtil.GetLanStr(6527);
                        }
                        else if (shopType == ShopType.ArenaShop || shopType == ShopType.SoulTrialShop)
                        {
                            text = LanUtil.GetLanStr(6528);
                        }
						else if(shopType == ShopType.RankingShop)
						{
							text = LanUtil.GetLanStr(6571);
						}
                        else if (shopType == ShopType.WorldBossShop)
                        {
                            text = LanUtil.GetLanStr(101238);
                        }
                        else
                        {
                            text = LanUtil.GetLanStr(6529);
                        }

                        Singleton<AlertMgr>.Instance.OpenSimpleTips(text);
                    }
                }
                else
                {
                    if (shopMgr.CanForceRefreshShop(shopType, RefreshShopType.None))
                    {
                        shopMgr.ReqRefreshShop(shopType);
                    }
                    else
                    {
                        Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
                    }
                }
            }
        }
    }

    public void OnOpenMainPanel()
    {
        MainSceneUIManager tempUIMgr = MainSceneUIManager.Instance;
        // The main scene manager may be absent, in which case nothing is closed.
        if (tempUIMgr != null)
            tempUIMgr.ClosePanel(PanelType.ShopPanel);
    }

    /// <summary>
    /// With a previous panel on record, this panel closes and that panel is reopened. Otherwise the
    /// shop panel is closed through MainSceneUIManager.
    /// </summary>
    public void OnBack()
    {
        if (_openClosePanel.PrePanel != null)
        {
            _openClosePanel.Close(false);
            UIManager.Instance.OpenPrePanel(_openClosePanel);
        }
        else
        {
            OnOpenMainPanel();
        }
    }

    /// <summary>
    /// Asks ShopMgr whether the item can be bought. A NotExist result is ignored silently, and
    /// SellOut shows this shop's sold-out text. Any other result opens the buy panel with the shop
    /// item id, index and shop type.
    /// </summary>
    public void BuyItem(ShopItemInfo itemInfo)
    {
        ShopMgr shopMgr = GameManager.Instance.Shop;
        CheckBuyResult result = shopMgr.CanBuyItem(shopType, itemInfo.Index);
        if (result == CheckBuyResult.NotExist)
        {
            return;
        }
        else if (result == CheckBuyResult.SellOut)
        {
            sellOutPopNotice.Open(false, LanUtil.GetLanStr(ShopMgr.GetSellOutNoticeText(shopType)));
        }
        else
        {
            UIManager.Instance.OpenPanel(PanelType.BuyItemPanel, false, new BuyItemInfo(SystemType.Shop, itemInfo.ShopItemId, itemInfo.Index, shopType));
        }
    }
}
