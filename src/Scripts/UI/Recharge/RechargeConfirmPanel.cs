/*
 * Confirms a recharge purchase. On open, the parameter is taken as a commodity id, and the item
 * name and the formatted price are shown. Yes closes the panel, then calls
 * RechargeMgr.ReqPurchaseCommodity and maps three failure results to alerts. No only closes the
 * panel.
 */
using UnityEngine;

/// <summary>
/// 充值确认：购买前显示商品和价格(打开参数为商品 id)，确定时继续购买(RechargeMgr.ReqPurchaseCommodity)，取消时关闭
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class RechargeConfirmPanel : MonoBehaviour
{
    public UILabel labelCommodity;
    public UILabel labelPrice;
    public UIButton btnYes;
    public UIButton btnNo;

    OpenClosePanel _openClosePanel;
    int _commodityId;

    void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        EventDelegate.Add(btnYes.onClick, OnYes);
        EventDelegate.Add(btnNo.onClick, ClosePanel);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
    }

    void OnOpenStart(object param)
    {
        // param must be a boxed int, or the cast throws. The id is kept for OnYes.
        _commodityId = (int)param;
        RechargeBaseInfo info = Singleton<GameManager>.Instance.RechargeMgr.GetRechargeBaseInfo(_commodityId);
        ItemConfig ic = Singleton<ConfigManager>.Instance.Item.GetConfigById(info.ItemID);
        labelCommodity.text = ic != null ? LanUtil.GetLanStr(ic.ItemName) : string.Empty;
        RechargePrice price = info.CommodityPrice;
        // The format string is picked by price type: Soul uses one language entry and other
        // currencies another. Either way the amount comes from RechargeMgr.GetPriceCount.
        labelPrice.text = string.Format(LanUtil.GetLanStr(price.PriceType == (int)CurrencyType.Soul ? 6545 : 6516), RechargeMgr.GetPriceCount(price));
    }

    void OnYes()
    {
        // The panel closes before the request, so it closes whatever the result.
        ClosePanel();
        AlertMgr am = Singleton<AlertMgr>.Instance;
        // Only RechargeNotOpen, SoulNotEnough and ForbiddenRecharge get a message here. Any other
        // result shows nothing.
        PurchaseFailedType failedType = Singleton<GameManager>.Instance.RechargeMgr.ReqPurchaseCommodity(_commodityId);
        if (failedType == PurchaseFailedType.RechargeNotOpen)
        {
            am.OpenSimpleTips(LanUtil.GetLanStr(2111), null);
        }
        else if (failedType == PurchaseFailedType.SoulNotEnough)
        {
            am.NoticeRechargeSoul();
        }
        else if (failedType == PurchaseFailedType.ForbiddenRecharge)
        {
            am.OpenYesPanel(LanUtil.GetLanStr(3982), null);
        }
    }

    public void ClosePanel()
    {
        _openClosePanel.Close(false);
    }
}
