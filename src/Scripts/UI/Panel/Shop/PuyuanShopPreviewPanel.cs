/*
 * Lets the player page through Puyuan shop levels and shows each level's title, upgrade text and
 * new commodity items. Paging starts at the current level but never goes below MIN_LEVEL. Item
 * views are pooled: the template is the first pooled entry, clones are added only when a level
 * lists more items than the pool holds, and surplus entries are hidden rather than destroyed. Each
 * entry is named after its index so the grid's custom sort keeps list order. The previous and next
 * buttons are shown only when such a level exists.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Object = UnityEngine.Object;

public class PuyuanShopPreviewPanel : MonoBehaviour
{
    /// <summary>
    /// Lowest level that can be previewed. Lower or missing shop levels are raised to it on open.
    /// </summary>
    private const int MIN_LEVEL = 2;

    public UILabel titleLabel;                  //标题Label
    public UILabel descLabel;                   //描述Label
    public ShopItemSimpleInfo templateShopItemInfo; //商店物品模板
    public UIGridSpec uiGrid;                              //UIGrid组件
    public UIScrollView uiScrollView;
    public UIButton nextBtn;                              //下一个商店
    public UIButton previewBtn;                          //上一个商店

    private int _curShopLevel;
    private OpenClosePanel _openClose;

    private List<ShopItemSimpleInfo> _shopItemList = new List<ShopItemSimpleInfo>();

    void Awake()
    {
        if (titleLabel == null
            || descLabel == null
            || templateShopItemInfo == null
            || uiGrid == null
            || nextBtn == null
            || previewBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("shopItemPreviewPanel bind error");

            return;
        }

        // The template itself is reused as the first item view, so the pool starts with one entry.
        _shopItemList.Add(templateShopItemInfo);
        uiGrid.sorting = UIGridSpec.Sorting.Custom;
        uiGrid.onCustomSort = SortItem;

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;
    }

    private void OnOpenStart(object param)
    {
        ShopMgr shopMgr = GameManager.Instance.Shop;
        ShopInfo shopInfo = shopMgr.GetShopInfo(ShopType.PuyuanShop);
        // With no shop info the level counts as 1, which the check below lifts to MIN_LEVEL.
        int level = shopInfo != null ? shopInfo.Level : 1;
        if (level < MIN_LEVEL)
            level = MIN_LEVEL;

        UpdateShopPreviewItem(level);
    }

    private void UpdateShopPreviewItem(int level)
    {
        _curShopLevel = level;

        var configTable = ConfigManager.Instance.StoreLevelConfig;
        StoreLevelConfig config = configTable.GetConfigById(level);
        titleLabel.text = LanUtil.GetLanStr(config.LevelDesc);
        descLabel.text = LanUtil.GetLanStr(config.UpgradeDesc);

        int[] itemIdList = config.NewCommodityID;
        int templateItemCount = _shopItemList.Count;

        //克隆UI
        if (itemIdList.Length > templateItemCount)
        {
            Transform templateTrans = templateShopItemInfo.transform;
            // For example, 5 item ids and a pool of 3 entries give 2 clones, each placed under the
            // template's parent with the template's scale.
            int cloneCount = itemIdList.Length - templateItemCount;
            for (int i = 0; i < cloneCount; i++)
            {
                ShopItemSimpleInfo shopItemInfo = Object.Instantiate(templateShopItemInfo, templateTrans.position, templateTrans.rotation) as ShopItemSimpleInfo;
                Transform shopItemTrans = shopItemInfo.transform;
                shopItemTrans.parent = templateTrans.parent;
                shopItemTrans.localScale = templateTrans.localScale;

                _shopItemList.Add(shopItemInfo);
            }
        }

        for (int i = 0; i < _shopItemList.Count; i++)
        {
            ShopItemSimpleInfo simpleInfo = _shopItemList[i];
            // Entries past the end of itemIdList are hidden, but they are still renamed so that
            // every child keeps a numeric name.
            if (i > itemIdList.Length - 1)
            {
                simpleInfo.gameObject.SetActive(false);
                simpleInfo.name = i.ToString();
                continue;
            }

            simpleInfo.gameObject.SetActive(true);
            simpleInfo.UpdateShopItemInfo(itemIdList[i]);
            simpleInfo.name = i.ToString();
        }

        // The grid is laid out again for the new entries, and the scroll view is reset to its
        // start.
        uiGrid.Reposition();
        uiScrollView.ResetPosition();

        UpdateSlideButton();
    }

    private void UpdateSlideButton()
    {
        previewBtn.gameObject.SetActive(_curShopLevel > MIN_LEVEL);

        var configTable = ConfigManager.Instance.StoreLevelConfig;
        // The next button appears only when a config for the following level exists.
        StoreLevelConfig config = configTable.FindConfigById(_curShopLevel + 1);
        nextBtn.gameObject.SetActive(config != null);
    }

    /// <summary>
    /// Compares the index names as numbers, so "9" sorts before "10", which a text comparison would
    /// not do. A name that is not a number makes Convert.ToInt32 throw.
    /// </summary>
    private static int SortItem(Transform left, Transform right)
    {
        int leftIdx = Convert.ToInt32(left.name);
        int rightIdx = Convert.ToInt32(right.name);
        return leftIdx.CompareTo(rightIdx);
    }

    public void PreviewNextLevel()
    {
        StoreLevelConfig config = ConfigManager.Instance.StoreLevelConfig.FindConfigById(_curShopLevel + 1);
        if (config == null)
            return;

        UpdateShopPreviewItem(_curShopLevel + 1);
    }

    public void PreviewPreLevel()
    {
        // Guards against going below MIN_LEVEL; the previous button is also hidden at that level.
        if (_curShopLevel == MIN_LEVEL)
            return;

        UpdateShopPreviewItem(_curShopLevel - 1);
    }

    public void OnClose()
    {
        _openClose.ClosePanel();
    }
}
