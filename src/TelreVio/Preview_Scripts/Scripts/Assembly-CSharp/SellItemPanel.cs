/*
 * Sells a chosen quantity of one item. On open, OpenClosePanel passes the item id, the count
 * resets to 1, and UpdateCount redraws the icon, the count and the total (config price × count)
 * and sets the button states. Sell sends the request through ItemMgr and closes the panel only on
 * SellItemResult.Success.
 */
using UnityEngine;

/// <summary>
/// 出售道具界面(参数为道具 id)：选出售的数量(1 到拥有的数量)，显示卖得的铜钱，确认后出售并关闭
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class SellItemPanel : MonoBehaviour
{
    public ItemIconInfo itemIcon;
    public UILabel labCount;
    public UILabel labTotalPrice;
    public UIButton btnAdd;
    public UIButton btnReduce;
    public UIButton btnSell;

    private OpenClosePanel _openClosePanel;
    private int _itemId;
    private int _count;

    void Awake()
    {
        if (itemIcon == null ||
            labCount == null ||
            labTotalPrice == null ||
            btnAdd == null ||
            btnReduce == null ||
            btnSell == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }

            // If any binding is missing, neither the open event nor the buttons are hooked up.
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStartEvent;

        EventDelegate.Add(btnAdd.onClick, OnAddCount);
        EventDelegate.Add(btnReduce.onClick, OnReduceCount);
        EventDelegate.Add(btnSell.onClick, OnSell);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStartEvent;
        }
    }

    void OnOpenStartEvent(object param)
    {
        // A null parameter becomes item id 0.
        _itemId = param == null ? 0 : (int)param;
        _count = 1;
        UpdateCount();
    }

    void UpdateCount()
    {
        ItemConfig itemConfig = ConfigManager.Instance.Item.FindConfigById(_itemId);
        // With no config the price is 0, so the total shows 0.
        int price = itemConfig == null ? 0 : itemConfig.Price;
        int itemCount = GameManager.Instance.ItemMgr.GetItemCount(_itemId);

        itemIcon.SetItem(_itemId, itemCount);
        labCount.text = _count.ToString();
        labTotalPrice.text = (price * _count).ToString();
        // The counters don't clamp; these states keep the count in range. Owning 3, add turns off
        // at 3 and reduce turns off at 1. With none owned, both turn off while the count reads 1.
        btnAdd.isEnabled = _count < itemCount;
        btnReduce.isEnabled = _count > 1;
    }

    void OnAddCount()
    {
        _count++;
        UpdateCount();
    }

    void OnReduceCount()
    {
        _count--;
        UpdateCount();
    }

    void OnSell()
    {
        if (GameManager.Instance.ItemMgr.ReqSellItem(_itemId, _count) == SellItemResult.Success)
        {
            _openClosePanel.ClosePanel();
        }
    }
}
