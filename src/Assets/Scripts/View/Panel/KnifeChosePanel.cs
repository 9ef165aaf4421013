/*
 * Lists every knife skin in KnifeMgr.SkinList in a recycled scroll list and lets the player pick
 * one. Each time the panel starts opening, UpdateRankInfo sizes the wrap content to the skin
 * count, UpdateSkinInfo pushes a skin id and index into each pooled KnifeSkinItem, and the scroll
 * view is reset. While the panel is open, KnifeMgr.InitEvent triggers the same per-row refresh.
 * Rows raise SelectEvent, which OnUseBtnClick handles by opening the buy panel for an inactive
 * skin or switching to an active one. _rankItemList mirrors the wrap content's item transforms;
 * OnInitItemList rebuilds it and OnAddItem extends it.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnifeChosePanel : MonoBehaviour {

    public UIButton home_btn;                       //关闭panel
    public OpenClosePanel buyPanel;                 //购买确认panel
    public UIWrapContent rankContent;
    public UIScrollView scrollView;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Pooled row components in the same order as rankContent.ItemList, so a wrapIndex from the
    /// wrap content indexes straight into this list.
    /// </summary>
    List<KnifeSkinItem> _rankItemList = new List<KnifeSkinItem>();

    private void Awake()
    {
        // Missing bindings are only logged, and only when Global.DEBUG is set; setup continues
        // either way.
        if(rankContent == null || scrollView == null || home_btn == null || buyPanel == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("KnifeChosePanel bind error");
            }
        }
        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        

        //skin数据变化通知
        GameManager gameManager = Singleton<GameManager>.Instance;
        // KnifeMgr skin data changes refresh the rows, but UpdateSkinInfo ignores them while the
        // panel is closed.
        gameManager.KnifeMgr.InitEvent += UpdateSkinInfo;

        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;

        EventDelegate.Add(home_btn.onClick, ClosePanel);
    }

    /// <summary>
    /// The item count is set before the rows are filled, so the rows exist before they receive
    /// data; the scroll position is reset last.
    /// </summary>
    void OnOpenStart(object param)
    {
        UpdateRankInfo();
        UpdateSkinInfo();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// The wrap content calls this when a pooled row is reused: wrapIndex picks the row and
    /// realIndex picks the skin. For example, row 2 scrolled to show the ninth skin gets wrapIndex
    /// 2 and realIndex 8. Rows are only filled while the panel is open.
    /// </summary>
    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClose.IsOpened)
        {
            KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
            _rankItemList[wrapIndex].UpdateRankInfo(knifeMgr.SkinList[realIndex].Id,realIndex);
        }
    }

    void ClosePanel()
    {
        _openClose.ClosePanel();
    }

    /// <summary>
    /// Handles a row's SelectEvent with that row's skin id; an id for which GetSkin returns null
    /// does nothing.
    /// </summary>
    void OnUseBtnClick(int skinId)
    {
        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        KnifeMgr.PlayerKnifeSkinInfo info = knifeMgr.GetSkin(skinId);
        if (info == null)
        {
            return;
        }

        // An inactive skin whose config has Deathskin equal to 1 only shows a tip; any other
        // inactive skin opens the buy confirmation panel with the skin id as its parameter.
        if (info.State == KnifeMgr.SkinState.DeActivated)
        {
            if (KnifeMgr.GetKnifeSkinConfig(skinId).Deathskin == 1)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(101269));
            }

            else
            {
                buyPanel.Open(false, skinId);
            }
        }
        else if (info.State == KnifeMgr.SkinState.Activated)
        {
            // For an active skin the switch is attempted, and the NotActivated and Using results
            // each show their own tip; any other result shows nothing here.
            KnifeSkinChangeResult result = knifeMgr.ChangeKnifeSkin(skinId);
            if (result == KnifeSkinChangeResult.NotActivated)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(101273));
            }
            else if (result == KnifeSkinChangeResult.Using)
            {
                alertMgr.OpenSimpleTips(LanUtil.GetLanStr(101274));
            }
        }
    }

    void UpdateSkinInfo()
    {
        
        if (!_openClose.IsOpened)
        {
            return;
        }

        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
        // Rows are matched to skins by position, so a full refresh needs exactly one row per skin.
        // With 6 skins and 6 rows, rows 0 to 5 are filled; with 6 skins and 5 rows, the mismatch
        // is only logged and the rows stay unchanged.
        if (_rankItemList.Count != knifeMgr.SkinList.Count)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("wrong _rankItemList or knifeMgr.SkinList");
            }

            return;
        }
        for (int i = 0; i < knifeMgr.SkinList.Count; ++i)
        {
            _rankItemList[i].UpdateRankInfo(knifeMgr.SkinList[i].Id, i);
        }
    }

    /// <summary>
    /// Rebuilds the row list from the wrap content's transforms in the same order and subscribes
    /// each row's SelectEvent.
    /// </summary>
    void OnInitItemList()
    {
        _rankItemList.Clear();
        List<Transform> itemList = rankContent.ItemList;

        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform item = itemList[i];
            KnifeSkinItem rankItem = item.GetComponent<KnifeSkinItem>();
            _rankItemList.Add(rankItem);
            _rankItemList[i].SelectEvent += OnUseBtnClick;
        }
    }

    /// <summary>
    /// A row created later by the wrap content is appended at the end and wired to the same click
    /// handler.
    /// </summary>
    void OnAddItem(Transform item)
    {
        KnifeSkinItem rankItem = item.GetComponent<KnifeSkinItem>();
        _rankItemList.Add(rankItem);

        rankItem.SelectEvent += OnUseBtnClick;
    }

    /// <summary>
    /// Sets the list's last index to SkinList.Count - 1; for example, 8 skins gives MaxIndex 7.
    /// When MaxIndex is already 7, the item list is forced to update instead of being assigned the
    /// same value.
    /// </summary>
    void UpdateRankInfo()
    {
        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;

        int count = knifeMgr.SkinList.Count;
        if (rankContent.MaxIndex == count - 1)
        {
            rankContent.ForceUpdateItemList();
        }
        else
        {
            rankContent.MaxIndex = count - 1;
        }
    }

    /// <summary>
    /// Unhooks every handler added in Awake and in the row setup, null-checking each source first.
    /// </summary>
    void OnDestroy()
    {
        if(_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnOpenStart;
        }



        if (rankContent != null)
        {
            rankContent.onInitializeItem -= OnInitializeItem;
            rankContent.OnInitItemList -= OnInitItemList;
            rankContent.OnAddItemEvent -= OnAddItem;
        }

        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.KnifeMgr.InitEvent -= UpdateSkinInfo;
        }

        if(_rankItemList != null)
        {
            for (int i = 0; i < _rankItemList.Count; ++i)
            {
                _rankItemList[i].SelectEvent -= OnUseBtnClick;
            }
        }
        
    }
}
