/*
 * Shows an item's sell price and opens the sell panel for it. The item id arrives as an
 * ItemTipsParam when the tips open. The sell button opens the sell panel with that id and, once
 * that panel starts closing, closes these tips too.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SellItemTips : MonoBehaviour
{
    public UILabel sellPriceLable;
    public UIButton sellBtn;

    private OpenClosePanel _selfOpenClosePanel;
    private int _itemId;

    void Awake()
    {
        if (sellPriceLable == null ||
            sellBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }

            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnOpenStartEvent;

        EventDelegate.Add(sellBtn.onClick, OnSellClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnOpenStartEvent;
        }
    }

    void OnOpenStartEvent(object param)
    {
        // A missing param gives id -1. When no config exists for the id, the label and the stored
        // id keep their previous values.
        int itemId = -1;

        if (param != null)
        {
            itemId = ((ItemTipsParam)param).itemId;
        }

        ItemConfig itemConfig = ConfigManager.Instance.Item.GetConfigById(itemId);
        if (itemConfig == null)
        {
            return;
        }

        _itemId = itemId;
        sellPriceLable.text = itemConfig.Price.ToString();
    }

    void OnSellClick()
    {
        UIManager uiMgr = UIManager.Instance;

        if(uiMgr.OpenPanel(PanelType.SellItemPanel, false, _itemId))
        {
            OpenClosePanel panel = uiMgr.GetPanel(PanelType.SellItemPanel);
            // Subscribed only when the sell panel actually opened.
            panel.OnCloseStartEvent += OnSellPanelStartClose;
        }
    }

    void OnSellPanelStartClose()
    {
        UIManager uiMgr = UIManager.Instance;
        OpenClosePanel panel = uiMgr.GetPanel(PanelType.SellItemPanel);
        // Unsubscribed inside the handler, so each opening of the sell panel closes the tips only
        // once.
        panel.OnCloseStartEvent -= OnSellPanelStartClose;

        _selfOpenClosePanel.ClosePanel();
    }
}
