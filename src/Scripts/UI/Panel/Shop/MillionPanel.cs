/*
 * Shows the MillionLuckMgr score and a button per store item, refreshed on open and on store
 * changes while open. Buttons are cloned from a hidden template and pooled: they are never
 * destroyed, and extra ones are hidden. Clicking a button opens BuyItemPanel with
 * SystemType.Million and that item's commodity id.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 百万豪礼：显示积分，列出兑换商店的商品(从模版复制，显示名字和积分价格)，点击商品打开兑换界面(BuyItemPanel)
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class MillionPanel : MonoBehaviour
{
    public UILabel labelScore;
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
        // The subscription lives on the manager. OnDestroy removes it only while
        // GameManager.Instance still exists.
        GameManager.Instance.MillionLuckMgr.OnMillionStoreChangeEvent += OnMillionStoreChange;
    }

    void OnDestroy()
    {
        GameManager gameMgr = GameManager.Instance;
        if (gameMgr != null)
        {
            gameMgr.MillionLuckMgr.OnMillionStoreChangeEvent -= OnMillionStoreChange;
        }
    }

    void OnOpenStart(object param)
    {
        UpdatePanel();
    }

    void OnMillionStoreChange()
    {
        // Changes that arrive while the panel is closed are skipped, because OnOpenStart redraws
        // on the next open.
        if (_openClosePanel.IsOpened)
        {
            UpdatePanel();
        }
    }

    void UpdatePanel()
    {
        MillionLuckMgr mgr = GameManager.Instance.MillionLuckMgr;
        labelScore.text = mgr.Score.ToString();
        List<ShopBaseInfo> store = mgr.StoreList;
        // The pool only grows. For example, with 5 buttons and 3 items the last two are hidden and
        // kept for reuse.
        while (_itemList.Count < store.Count)
        {
            UIButton item = Instantiate(template, grid.transform);
            _itemList.Add(item);
        }
        for (int i = 0; i < _itemList.Count; i++)
        {
            UIButton item = _itemList[i];
            item.gameObject.SetActive(i < store.Count);
            if (i >= store.Count)
            {
                continue;
            }
            ShopBaseInfo info = store[i];
            // The label is expected on the button's own object.
            item.GetComponent<UILabel>().text = string.Format("{0} {1}", LanUtil.GetLanStr(info.CommodityName), info.Price);
            // Clearing first keeps reused buttons from piling up handlers from earlier refreshes.
            item.onClick.Clear();
            // info is declared inside the loop, so each lambda captures its own item.
            EventDelegate.Add(item.onClick, () => UIManager.Instance.OpenPanel(PanelType.BuyItemPanel, false, new BuyItemInfo(SystemType.Million, info.CommodityID, 0)));
        }
        // Repositions after the active states change so the layout matches the current set.
        grid.Reposition();
    }

    void OnClose()
    {
        // Closes through MainSceneUIManager rather than the OpenClosePanel.
        SceneSingleton<MainSceneUIManager>.Instance.ClosePanel(PanelType.MillionPanel);
    }
}
