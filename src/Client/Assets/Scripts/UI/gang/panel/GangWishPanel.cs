/*
 * Lists gang members' wishes from GangWishMgr and lets the player post their own wish. Wish rows
 * are pooled clones, redrawn on open and on the manager's pray-list change event while the panel
 * is open. The wish button is shown only when CanGiven for the local player returns NoPray.
 * Clicking it fills a second pooled grid with the ids from GetPrayItemIds and shows the selection
 * panel. Choosing an item hides that panel and calls Pray; the list then redraws only through the
 * change event.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮派祈愿(帮派界面的祈愿按钮打开)：成员的祈愿一人一行(GangMemberWishInfoPanel，可以赠送他祈愿的道具)；
/// 自己没有祈愿时，祈愿按钮打开可祈愿的道具(SelectWishItem)，选一个即祈愿；关闭按钮关闭界面。
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class GangWishPanel : MonoBehaviour
{
    public GangMemberWishInfoPanel template_wishInfo;
    public UIGrid wishGrid;
    public UIButton wishBtn;
    public GameObject selectItemPanel;
    public SelectWishItem template_selectItem;
    public UIGrid selectItemGrid;
    public UIButton closeBtn;

    private OpenClosePanel _selfOpenClosePanel;
    private List<GangMemberWishInfoPanel> _wishInfoList = new List<GangMemberWishInfoPanel>();
    private List<SelectWishItem> _selectItemList = new List<SelectWishItem>();

    void Awake()
    {
        if (template_wishInfo == null || wishGrid == null || wishBtn == null || selectItemPanel == null
            || template_selectItem == null || selectItemGrid == null || closeBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Bind Error: bind objects can not be null.");
            }
            // Missing bindings stop setup before any handler is attached.
            return;
        }

        _selfOpenClosePanel = GetComponent<OpenClosePanel>();
        _selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
        Singleton<GameManager>.Instance.GangWishMgr.OnGangPrayListChangedEvent += UpdateWishList;
        template_wishInfo.gameObject.SetActive(false);
        template_selectItem.gameObject.SetActive(false);
        EventDelegate.Add(wishBtn.onClick, OnWishClick);
        EventDelegate.Add(closeBtn.onClick, OnCloseClick);
    }

    void OnDestroy()
    {
        if (_selfOpenClosePanel != null)
        {
            _selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.GangWishMgr.OnGangPrayListChangedEvent -= UpdateWishList;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        // The selection panel is hidden on every open, so a picker left open last time does not
        // reappear.
        selectItemPanel.SetActive(false);
        UpdateWishList();
    }

    private void UpdateWishList()
    {
        if (_selfOpenClosePanel.IsOpened == false)
        {
            return;
        }

        GangWishMgr wishMgr = Singleton<GameManager>.Instance.GangWishMgr;
        List<GangWishMgr.GangPray> prayList = wishMgr.GangPrayList;
        for (int i = 0; i < prayList.Count; i++)
        {
            if (i >= _wishInfoList.Count)
            {
                _wishInfoList.Add(Instantiate<GangMemberWishInfoPanel>(template_wishInfo, wishGrid.transform));
            }
            _wishInfoList[i].gameObject.SetActive(true);
            _wishInfoList[i].SetGangMemberWishInfo(prayList[i]);
        }
        // Surplus wish rows are hidden rather than destroyed, so later updates can reuse them.
        for (int i = prayList.Count; i < _wishInfoList.Count; i++)
        {
            _wishInfoList[i].gameObject.SetActive(false);
        }
        wishGrid.Reposition();

        // The local player's id is passed to CanGiven; only the NoPray state shows the wish
        // button, and any other state hides it.
        long selfId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        wishBtn.gameObject.SetActive(wishMgr.CanGiven(selfId) == GangWishMgr.GivenState.NoPray);
    }

    private void OnWishClick()
    {
        List<int> itemIds = Singleton<GameManager>.Instance.GangWishMgr.GetPrayItemIds();
        for (int i = 0; i < itemIds.Count; i++)
        {
            if (i >= _selectItemList.Count)
            {
                SelectWishItem item = Instantiate<SelectWishItem>(template_selectItem, selectItemGrid.transform);
                // SelectEvent is subscribed only when a clone is created, so reused items are not
                // hooked twice across repeated clicks.
                item.SelectEvent += OnSelectItem;
                _selectItemList.Add(item);
            }
            _selectItemList[i].gameObject.SetActive(true);
            _selectItemList[i].SetItem(itemIds[i]);
        }
        selectItemGrid.Reposition();
        selectItemPanel.SetActive(true);
    }

    private void OnSelectItem(int itemId)
    {
        // The picker is hidden before Pray is called; the wish rows refresh only when
        // OnGangPrayListChangedEvent fires.
        selectItemPanel.SetActive(false);
        Singleton<GameManager>.Instance.GangWishMgr.Pray(itemId);
    }

    private void OnCloseClick()
    {
        _selfOpenClosePanel.ClosePanel();
    }
}
