/*
 * Confirms the purchase of one knife skin by listing its reward items, one of which the player
 * selects before buying. When the panel starts opening with an int parameter,
 * KnifeMgr.ShowRewardItem turns it into an index stored in count. That index selects the
 * KnifeSkinConfigList entry whose reward items fill the recycled rows. The first row is
 * highlighted and preselected, and clicking a row replaces the selection. The buy button passes
 * the stored skin id and the selected item to KnifeMgr.BuyKnifeSkin and then closes the panel.
 */
using System.Collections.Generic;
using UnityEngine;

public class KnifeControl : MonoBehaviour
{
    /// <summary>
    /// 取消按钮
    /// </summary>
    public UIButton CancelButton;         
    /// <summary>
    /// 购买按钮                 
    /// </summary>
    public UIButton BuyButton;                     
    /// <summary>
    /// 滚动容器
    /// </summary>
    public UIWrapContent rankContent; 
    /// <summary>
    /// 滚动条
    /// </summary>
    public UIScrollView scrollView;
    private OpenClosePanel _openClose;
    /// <summary>
    /// Pooled rows; index i is used for both the ith reward item and the ith transform of
    /// rankContent.ItemList.
    /// </summary>
    List<KnifeBuyItem> _buykItemList = new List<KnifeBuyItem>();

    private List<UIToggle> allTogleList;
    /// <summary>
    /// Not an item count: this is an index into KnifeMgr.KnifeSkinConfigList, set from
    /// ShowRewardItem each time the panel opens.
    /// </summary>
    private int count;
    /// <summary>
    /// The open parameter as passed to InitSkinCost, kept for the later purchase call.
    /// </summary>
    private int _skinId;

    /// <summary>
    /// Reward item currently selected for purchase; it defaults to the first reward on open and
    /// changes when a row is clicked.
    /// </summary>
    private ItemInfo nowInfo;

    private void Awake()
    {
        if(CancelButton == null || BuyButton == null || rankContent == null || scrollView == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("KnifeControl bind error");
            }
        }
        rankContent.onInitializeItem += OnInitializeItem;
        rankContent.OnInitItemList += OnInitItemList;
        rankContent.OnAddItemEvent += OnAddItem;

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        EventDelegate.Add(BuyButton.onClick, OnBuyButtonClick);
        EventDelegate.Add(CancelButton.onClick, OnACancelButtonClick);
    }

    private void OnDestroy()
    {
        if(_openClose != null)
        {
            _openClose.OnOpenStartEvent -= OnOpenStart;
        }

        rankContent.onInitializeItem -= OnInitializeItem;
        rankContent.OnInitItemList -= OnInitItemList;
        rankContent.OnAddItemEvent -= OnAddItem;

        count = 0;
    }

    /// <summary>
    /// Wrap content callback for a reused row: wrapIndex selects the row and realIndex selects the
    /// reward item of the current config entry. Rows are only filled while the panel is open.
    /// </summary>
    void OnInitializeItem(GameObject go, int wrapIndex, int realIndex)
    {
        if (_openClose.IsOpened)
        {
            KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
             _buykItemList[wrapIndex].UpdateRankInfo(knifeMgr.KnifeSkinConfigList[count].GetRewardItem()[realIndex], realIndex);
        }
    }

    void OnInitItemList()
    {
        _buykItemList.Clear();
        List<Transform> itemList = rankContent.ItemList;

        for (int i = 0; i < itemList.Count; ++i)
        {
            Transform item = itemList[i];
            KnifeBuyItem rankItem = item.GetComponent<KnifeBuyItem>();
            // Transforms without a KnifeBuyItem are skipped; the rest are appended and subscribed
            // to selection.
            if(rankItem == null)
            {
                continue;
            }
            _buykItemList.Add(rankItem);
            _buykItemList[i].SelectEvent += OnUseBtnClick; 
        }
    }

    void OnAddItem(Transform item)
    {
        KnifeBuyItem rankItem = item.GetComponent<KnifeBuyItem>();
        _buykItemList.Add(rankItem);
        rankItem.SelectEvent += OnUseBtnClick;
    }
    
    /// <summary>
    /// A row click records that row's reward item and index, so the next purchase uses this item.
    /// </summary>
    void OnUseBtnClick(ItemInfo info, int index)
    {
        nowInfo = info;
        ShowSprite(index);
    }

    /// <summary>
    /// Highlights one row by passing false to its ChangeSpr and true to every other row. For
    /// example, index 1 among three rows calls false on row 1 and true on rows 0 and 2.
    /// </summary>
    void ShowSprite(int index)
    {
        for (int i = 0; i < _buykItemList.Count; i++)
        {
            if (index == i)
            {
                _buykItemList[i].ChangeSpr(false);
            }
            else
            {
                _buykItemList[i].ChangeSpr(true);
            }
        }
    }

    /// <summary>
    /// count must be set before anything reads KnifeSkinConfigList[count]. The row count is set
    /// before rows are highlighted and filled, and the default selection comes last. The parameter
    /// is cast to int, so it must arrive as a boxed int.
    /// </summary>
    void OnOpenStart(object param)
    {
        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;

        count = knifeMgr.ShowRewardItem((int)param);
        UpdateRankInfo();
        ShowSprite(0);
        InitSkinCost((int)param);
        UpdateBuyType();
        scrollView.ResetPosition();
    }

    /// <summary>
    /// The local count shadows the field: this.count is the config index, and the local is how many
    /// reward items that entry has. For example, 3 rewards gives MaxIndex 2; if MaxIndex is already
    /// 2, the items are force-updated instead.
    /// </summary>
    void UpdateRankInfo()
    {
        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;

        int count = knifeMgr.KnifeSkinConfigList[this.count].GetRewardItem().Count;
        if (rankContent.MaxIndex == count - 1)
        {
            rankContent.ForceUpdateItemList();
        }
        else
        {
            rankContent.MaxIndex = count - 1;
        }
    }

    void UpdateBuyType()
    {
        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
        // Defaults the selection to the first reward, matching ShowSprite(0); this requires the
        // entry to have at least one reward.
        nowInfo = knifeMgr.KnifeSkinConfigList[count].GetRewardItem()[0];
    }

    void OnBuyButtonClick()
    {
        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;

        // The panel closes after any result; only NotEnoughStage and NotEnoughMoney show a tip
        // first.
        KnifeSkinBuyResult result = knifeMgr.BuyKnifeSkin(_skinId, nowInfo);

        if(result == KnifeSkinBuyResult.NotEnoughStage)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(101330));
        }
        else if(result == KnifeSkinBuyResult.NotEnoughMoney)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(101197));
        }
        
        _openClose.ClosePanel();
    }

    void OnACancelButtonClick()
    {
        _openClose.ClosePanel();
    }

    /// <summary>
    /// The skin id is stored even when it is 0, but a 0 id is logged in debug and leaves the rows
    /// unfilled. Otherwise each reward item is written to the row of the same index, which needs at
    /// least as many rows as rewards.
    /// </summary>
    void InitSkinCost(int skinId)
    {
        _skinId = skinId;
        if(skinId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("skinId is Error");
            }
            return;
        }

        KnifeMgr knifeMgr = Singleton<GameManager>.Instance.KnifeMgr;
        List<ItemInfo> itemInfoList = knifeMgr.KnifeSkinConfigList[count].GetRewardItem();
        for (int i = 0; i < itemInfoList.Count; ++i)
        {
            _buykItemList[i].UpdateRankInfo(itemInfoList[i], i);
        }
    }
}
