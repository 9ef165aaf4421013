/*
 * Drives a recycled list of exchange entries read from CrushMgr.ExchangeInfoList, with one
 * CrushScoreSubItem per visible row. Awake subscribes to the wrap's pool callbacks, the panel's
 * open-start event and CrushMgr's exchange-list event, and OnDestroy removes the same handlers.
 * Opening the panel and a new exchange list from CrushMgr both run FlushRankList, which resizes or
 * redraws the wrap. The wrap then calls OnInitializeItem for each visible row.
 */
using System.Collections.Generic;
using UnityEngine;

public class CrushScoreItem : MonoBehaviour
{
    public UIWrapContent content;
    public UIButton backBtn;
    private List<string> _rankNameList;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Row views in wrap order, indexed directly by the wrapIndex the wrap passes in.
    /// </summary>
    private List<CrushScoreSubItem> _crushScoreItemList = new List<CrushScoreSubItem>();

    void Awake()
    {
        _openClose = GetComponent<OpenClosePanel>();
        if (_openClose == null || content == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CrushScoreItem must bind openClosePanel script!");
            }
            // Without these two components no handler is subscribed, so no rows are ever filled.
            return;
        }
        content.onInitializeItem += OnInitializeItem;
        content.OnInitItemList += OnInitItemList;
        content.OnAddItemEvent += OnAddItem;
        EventDelegate.Add(backBtn.onClick, OnClickBack);
        _openClose.OnOpenStartEvent += OnOpenStart;
        CrushMgr crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        if (crushMgr != null)
        {
            // CrushMgr may be absent, so subscribing is conditional; OnDestroy repeats the same
            // check.
            crushMgr.OnResPopExchangeInfoListEvent += FlushRankList;
        }
    }

    void OnOpenStart(object arg1)
    {
        FlushRankList();
    }

    	void OnDestroy()
    {
        content.onInitializeItem -= OnInitializeItem;
        content.OnInitItemList -= OnInitItemList;
        content.OnAddItemEvent -= OnAddItem;
        _openClose.OnOpenStartEvent -= OnOpenStart;
        CrushMgr crushMgr = Singleton<GameManager>.Instance.CrushMgr;
        if (crushMgr != null)
        {
            crushMgr.OnResPopExchangeInfoListEvent -= FlushRankList;
        }
    }

    private void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        List<PopExchangeInfo> exchangeInfoList = Singleton<GameManager>.Instance.CrushMgr.ExchangeInfoList;

        // When the exchange list is empty, rows are left unchanged.
        if (exchangeInfoList.Count == 0)
        {
            return;
        }

        _crushScoreItemList[wrapIndex].SetValue(exchangeInfoList[realIndex]);
    }

    private void OnInitItemList()
    {
        _crushScoreItemList.Clear();

        List<Transform> itemList = content.ItemList;
        for (int i = 0; i < itemList.Count; i++)
        {
            Transform tf = itemList[i];
            CrushScoreSubItem item = tf.GetComponent<CrushScoreSubItem>();
            _crushScoreItemList.Add(item);
        }
    }

    private void OnAddItem(Transform item)
    {
        CrushScoreSubItem crushScoreSubItem = item.GetComponent<CrushScoreSubItem>();
        _crushScoreItemList.Add(crushScoreSubItem);
    }


    public void FlushRankList()
    {
        // Changes that arrive while the panel is closed are skipped. OnOpenStart calls this again,
        // so the list is current when the panel opens.
        if (!_openClose.IsOpened)
        {
            return;
        }

        List<PopExchangeInfo> exchangeInfoList = Singleton<GameManager>.Instance.CrushMgr.ExchangeInfoList;
        // With the same count, the visible rows are redrawn. A new count resizes the wrap: 3
        // entries set MaxIndex to 2, and 0 entries set it to -1.
        if (content.MaxIndex == exchangeInfoList.Count - 1)
        {
            content.ForceUpdateItemList();
        }
        else
        {
            content.MaxIndex = exchangeInfoList.Count - 1;
        }
    }

    void OnClickBack()
    {
        // Closes through OpenClosePanel so its open and close handling runs as usual.
        _openClose.Close(false);
    }

}
