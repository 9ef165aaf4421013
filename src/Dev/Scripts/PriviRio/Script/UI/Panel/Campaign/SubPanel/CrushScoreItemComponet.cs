/*
 * Shows one exchange entry: its exchanged-to-total count, its price and a row of reward icons, and
 * sends an exchange request when its button is clicked. The icon row reuses a pool that starts
 * with the template icon and grows by cloning it whenever an entry has more items than the pool
 * holds. Surplus icons are hidden rather than destroyed. SetValue stores the entry Id that
 * OnExchangeBtn later passes to CrushMgr, and the result of that request picks the tip shown on
 * failure.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class CrushScoreSubItem : MonoBehaviour
{
    public UIButton exchange;
    public UILabel exchangeNum;
    public UILabel price;
    public UIGrid grid;
    public ItemIconInfo _templateIcon;
    private int _commodityId;
    /// <summary>
    /// Icon pool whose first element is _templateIcon, added in Awake, so the template itself shows
    /// the first reward.
    /// </summary>
    private List<ItemIconInfo> _itemList = new List<ItemIconInfo>();

    void Awake()
    {
        if (exchange == null || exchangeNum == null || _templateIcon == null || _itemList == null || grid == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("CrushScoreSubItem component not bind!");
            }
        }
        EventDelegate.Add(exchange.onClick, OnExchangeBtn);
        _itemList.Add(_templateIcon);
    }


    public void SetValue(PopExchangeInfo info)
    {
        _commodityId = info.Id;
        // Shows exchanged times, a slash, then Conut; for example, 2 and 5 give "2/5".
        exchangeNum.text = info.ExchangedTimes.ToString() + "/" + info.Conut.ToString();
        price.text = info.Price.ToString();

        List<ItemInfo> itemInfoList = info.GetItemList();
        ItemIconInfo itemIcon = null;
        // i is declared outside the loop so the second loop continues from the first unused icon.
        int i = 0;
        for (; i < itemInfoList.Count; i++)
        {
            ItemInfo data = itemInfoList[i];
            if (i < _itemList.Count)
            {
                itemIcon = _itemList[i];
            }
            else
            {
                Transform template = _templateIcon.transform;
                // A clone takes the template's parent, position, rotation and scale, so the grid
                // lays it out like the template.
                itemIcon = Instantiate(_templateIcon, template.position, template.rotation);
                itemIcon.transform.parent = template.parent;
                itemIcon.transform.localScale = template.localScale;
                _itemList.Add(itemIcon);
            }
            itemIcon.SetItem(data.ItemId, data.ItemCount, null, 0);
            itemIcon.gameObject.SetActive(true);
        }

        // Hides the leftover icons. For example, 4 pooled icons and 2 rewards leave indices 2 and
        // 3 hidden.
        for (; i < _itemList.Count; i++)
        {
            _itemList[i].gameObject.SetActive(false);
        }

        // Repositions so the grid recomputes its layout after icons were shown or hidden.
        grid.Reposition();
    }

    void OnExchangeBtn()
    {
        CrushMgr crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        CrushMgr.ExChangeResult result = crushMgr.OnReqPopExchange(_commodityId);
        // Only a non-Success result gives feedback from here; a successful request shows nothing
        // in this method.
        if (result != CrushMgr.ExChangeResult.Success)
        {
            AlertExChangeTips(result);
        }
    }

    /// <summary>
    /// Maps each known failure result to its own localized tip; any other value shows nothing.
    /// </summary>
    void AlertExChangeTips(CrushMgr.ExChangeResult result)
    {
        if (result == CrushMgr.ExChangeResult.SourceLess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(801047), null); 
            return;
        }

        if (result == CrushMgr.ExChangeResult.CountMax)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2307), null);
            return;
        }

        if (result == CrushMgr.ExChangeResult.SourceLessAndMaxLess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(101110), null);
            return;
        }

        if (result == CrushMgr.ExChangeResult.IdError)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2202), null);
            return;
        }

    }

}
