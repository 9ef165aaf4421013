/*
 * Keeps the Puyuan shop header in step with the shop's level. The title text and the level frame
 * color both come from the StoreLevelConfig entry whose id is the shop level. The header is
 * redrawn when the panel starts opening, and when ShopMgr reports a level change while the panel
 * is open. A separate preview panel opens on request.
 */
using UnityEngine;

/// <summary>
/// 补元商店界面类
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class PuyuanShop : MonoBehaviour
{
    public UILabel titleLabel;                          //店铺标题
    public UISprite levelFrameSpr;                  //店铺等级框
    public OpenClosePanel previewPanel;     //预览面板

    private OpenClosePanel _openClose;

    void Awake()
    {
        if (titleLabel == null
            || levelFrameSpr == null
            || previewPanel == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("PuyuanShop bind error");

            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnOpenStart;

        GameManager gameManager = GameManager.Instance;
        gameManager.Shop.OnPuyuanShopLevelChangeEvent += OnPuyuanShopLevelChange;
    }

    /// <summary>
    /// Removes the level change handler added in Awake. The GameManager check covers teardown after
    /// it no longer exists.
    /// </summary>
    void OnDestroy()
    {
        GameManager gameManager = GameManager.Instance;
        if (gameManager != null)
        {
            gameManager.Shop.OnPuyuanShopLevelChangeEvent -= OnPuyuanShopLevelChange;
        }
    }

    private void OnOpenStart(object param)
    {
        ShopInfo shopInfo = GameManager.Instance.Shop.FindShopInfo(ShopType.PuyuanShop);
        // FindShopInfo may return null before shop data has arrived. Returning here keeps
        // UpdateShopInfo, which reads the shop's Level, from running without it.
        if (shopInfo == null)
            return;

        UpdateShopInfo();
    }

    private void OnPuyuanShopLevelChange()
    {
        if (!_openClose.IsOpened)
            return;

        UpdateShopInfo();
    }

    private void UpdateShopInfo()
    {
        ShopMgr shopMgr = GameManager.Instance.Shop;
        ShopInfo shopInfo = shopMgr.GetShopInfo(ShopType.PuyuanShop);

        var configTable = ConfigManager.Instance.StoreLevelConfig;
        StoreLevelConfig config = configTable.GetConfigById(shopInfo.Level);
        titleLabel.text = LanUtil.GetLanStr(config.LevelDesc);
        levelFrameSpr.color = ColorConfig.Instance.GetColor(config.HeadFrame);
    }


    public void OnOpenPreviewPanel()
    {
        previewPanel.OpenPanel();
    }
}
