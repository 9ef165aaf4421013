/*
 * Shows one display type's commodities as RechargeItemIconInfo clones of a hidden template. The
 * pool only grows, and unused clones are hidden. Each clone's purchase event is forwarded as
 * OnPurchaseEvent. SetCommodityItem redraws a single visible item in place.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 充值界面的一组商品(同一 CommodityDisplayType)：每个上架商品一个 RechargeItemIconInfo(从模版复制)，
/// 点击商品时发出 OnPurchaseEvent(商品 id)
/// </summary>
public class RechargeGroup : MonoBehaviour
{
    public UIGrid grid;
    public RechargeItemIconInfo template;

    int _displayTypeId;
    List<RechargeItemIconInfo> _itemList = new List<RechargeItemIconInfo>();

    public event Callback<int> OnPurchaseEvent;

    void Awake()
    {
        template.gameObject.SetActive(false);
    }

    void OnDestroy()
    {
        // Removes the forwarding handler added to each clone when it was created.
        for (int i = 0; i < _itemList.Count; ++i)
        {
            _itemList[i].OnPurchaseEvent -= OnPurchase;
        }
    }

    public int DisplayTypeId
    {
        get { return _displayTypeId; }
    }

    /// <summary>列出这一组的上架商品</summary>
    public void SetCommodityGroup(int displayTypeId)
    {
        _displayTypeId = displayTypeId;
        List<RechargeBaseInfo> list = Singleton<GameManager>.Instance.RechargeMgr.GetCommodityList(displayTypeId);
        // Clones start at the template's world position and rotation. They are then reparented
        // under the grid, which keeps their world position, and given the template's local scale
        // before Reposition lays them out.
        Transform parent = template.transform;
        while (_itemList.Count < list.Count)
        {
            RechargeItemIconInfo item = GameObject.Instantiate(template, parent.position, parent.rotation);
            item.transform.parent = grid.transform;
            item.transform.localScale = parent.localScale;
            // The handler is attached once, when the clone is created, so reused clones are not
            // subscribed again.
            item.OnPurchaseEvent += OnPurchase;
            _itemList.Add(item);
        }
        for (int i = 0; i < _itemList.Count; ++i)
        {
            // For example, 5 clones and 3 commodities leave the last two hidden and not updated.
            _itemList[i].gameObject.SetActive(i < list.Count);
            if (i < list.Count)
            {
                _itemList[i].SetCommodityInfo(list[i]);
            }
        }
        grid.Reposition();
    }

    /// <summary>刷新一个商品的显示</summary>
    public void SetCommodityItem(RechargeBaseInfo info)
    {
        for (int i = 0; i < _itemList.Count; ++i)
        {
            // Only visible items are matched, and only the first match is redrawn. If no item
            // matches, nothing happens.
            if (_itemList[i].gameObject.activeSelf && _itemList[i].CommodityId == info.CommodityId)
            {
                _itemList[i].SetCommodityInfo(info);
                break;
            }
        }
    }

    void OnPurchase(int commodityId)
    {
        // Checks for null because the event has no subscribers until one is added.
        if (OnPurchaseEvent != null)
        {
            OnPurchaseEvent(commodityId);
        }
    }
}
