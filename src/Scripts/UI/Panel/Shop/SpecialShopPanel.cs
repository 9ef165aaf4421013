/*
 * Lists the SpecialShopMgr items as buttons showing name, price and remaining count, redrawn on
 * open and on item changes while open. Buttons are cloned from a hidden template into a pool that
 * only grows, and extras are hidden. Clicking a button opens BuyItemPanel with
 * SystemType.SpecialShop, the shop item id and its index.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 特惠商城：列出上架的特惠商品(从模版复制，显示名字、价格和剩余次数)，点击商品打开购买界面(BuyItemPanel)
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class SpecialShopPanel : MonoBehaviour
{
    public UIGrid grid;
    public UIButton template;   // 一个商品：按钮和它的 UILabel
    public UIButton btnClose;

    private OpenClosePanel _openClosePanel;
    private List<UIButton> _itemList = new List<UIButton>();

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        template.gameObject.SetActive(false);
        EventDelegate.Add(btnClose.onClick, OnClose);
        // The handler is removed in OnDestroy only while GameManager.Instance still exists.
        GameManager.Instance.SpecialShopMgr.OnShopItemChangeEvent += OnShopItemChange;
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.SpecialShopMgr.OnShopItemChangeEvent -= OnShopItemChange;
        }
    }

    void OnOpenStart(object param)
    {
        UpdateItems();
    }

    /// <summary>
    /// The changed item is not used; the whole list is redrawn, but only while the panel is open.
    /// </summary>
    void OnShopItemChange(ShopItemInfo item)
    {
        if (_openClosePanel.IsOpened)
        {
            UpdateItems();
        }
    }

    void UpdateItems()
    {
        List<ShopItemInfo> items = GameManager.Instance.SpecialShopMgr.ItemList;
        // Grows the pool to the item count. For example, 2 buttons and 4 items clone 2 more.
        while (_itemList.Count < items.Count)
        {
            UIButton item = Instantiate(template, grid.transform);
            _itemList.Add(item);
        }
        for (int i = 0; i < _itemList.Count; i++)
        {
            UIButton item = _itemList[i];
            item.gameObject.SetActive(i < items.Count);
            if (i >= items.Count)
            {
                continue;
            }
            ShopItemInfo info = items[i];
            // The name comes from the shop's base info for ShopItemId. The price comes from
            // SpecialShopMgr.GetItemPrice, and ResNum is shown as the third value.
            ShopBaseInfo baseInfo = GameManager.Instance.Shop.GetShopBaseInfo(info.ShopItemId);
            item.GetComponent<UILabel>().text = string.Format("{0} {1} {2}", LanUtil.GetLanStr(baseInfo.CommodityName), SpecialShopMgr.GetItemPrice(info), info.ResNum);
            // Clearing first keeps reused buttons from stacking handlers from earlier refreshes.
            item.onClick.Clear();
            // Each lambda captures its own info, which supplies the shop item id and its index in
            // the list.
            EventDelegate.Add(item.onClick, () => UIManager.Instance.OpenPanel(PanelType.BuyItemPanel, false, new BuyItemInfo(SystemType.SpecialShop, info.ShopItemId, info.Index)));
        }
        // Repositions after the active states change so the layout matches the shown items.
        grid.Reposition();
    }

    void OnClose()
    {
        SceneSingleton<MainSceneUIManager>.Instance.ClosePanel(PanelType.SpecialShopPanel);
    }
}
