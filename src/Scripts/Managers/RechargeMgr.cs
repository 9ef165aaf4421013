using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 充值：服务器上架的充值商品(RechargeBaseInfo，按商品 id)，普通商品的购买次数和奖励(NormalCommodity)，
/// 商品按分组(CommodityDisplayType，名字来自充值商店配置表)列出。
/// 充值只由平台付款、服务器确认：商品、购买次数和购买结果都只来自服务器的消息，本地从不当作购买成功。
/// 树中没有充值的消息，所以没有上架的商品，充值没有开启，任何购买都不会成功。登录时清空。
/// </summary>
public class RechargeMgr : GameSystem
{
    private Dictionary<int, RechargeBaseInfo> _rechargeBaseInfoDic = new Dictionary<int, RechargeBaseInfo>();
    private Dictionary<int, NormalCommodity> _normalCommodityDic = new Dictionary<int, NormalCommodity>();
    private List<RewardItem> _curNormalCommodityRewardList = new List<RewardItem>(); // 最近一次服务器确认购买的普通商品的奖励
    private bool _isBaseRewardRatioActivityOpen = false;

    public event Callback<int, CommodityType, int> OnPurchaseCommodityEvent;   // 服务器确认购买(商品 id, 类型, 已购买次数)
    public event Callback OnCommidityOnSellListUpdateEvent;
    public event Callback OnInitCommodityInfoEvent;
    public event Callback CommodityBaseRewardRatioChangedEvent;
    public event Callback OnRechargeActivityChangedEvent;
    public event Callback<RechargeResult> OnRechargeSuccessEvent;

    /// <summary>充值是否开启：服务器上架了商品</summary>
    public bool IsOpen
    {
        get { return _rechargeBaseInfoDic.Count > 0; }
    }

    /// <summary>充值奖励倍数活动是否开启</summary>
    public bool IsBaseRewardRatioActivityOpen
    {
        get { return _isBaseRewardRatioActivityOpen; }
    }

    public List<RewardItem> CurNormalCommodityRewardList
    {
        get { return _curNormalCommodityRewardList; }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _rechargeBaseInfoDic.Clear();
        _normalCommodityDic.Clear();
        _curNormalCommodityRewardList.Clear();
        _isBaseRewardRatioActivityOpen = false;
    }

    /// <summary>充值商店配置(分组的名字)</summary>
    public static RechargeCommoditySetting GetRechargeCommoditySetting(int commodityTypeId)
    {
        return Singleton<ConfigManager>.Instance.RechargeCommoditySetting.GetConfigById(commodityTypeId);
    }

    /// <summary>价格显示的数量：魂石价格是魂石数，现金价格以分计，显示为元</summary>
    public static float GetPriceCount(RechargePrice price)
    {
        if (price.PriceType == (int)CurrencyType.Soul)
        {
            return price.Price;
        }
        return price.Price / 100f;
    }

    public RechargeBaseInfo GetRechargeBaseInfo(int commodityId)
    {
        RechargeBaseInfo info;
        _rechargeBaseInfoDic.TryGetValue(commodityId, out info);
        return info;
    }

    public NormalCommodity GetNormalCommodity(int commodityId)
    {
        NormalCommodity commodity;
        _normalCommodityDic.TryGetValue(commodityId, out commodity);
        return commodity;
    }

    /// <summary>上架商品的分组，从小到大</summary>
    public List<int> GetCommidityTypeList()
    {
        List<int> typeList = new List<int>();
        foreach (RechargeBaseInfo info in _rechargeBaseInfoDic.Values)
        {
            if (!typeList.Contains(info.CommodityDisplayType))
            {
                typeList.Add(info.CommodityDisplayType);
            }
        }
        typeList.Sort();
        return typeList;
    }

    /// <summary>普通商品是否已买到限购数量</summary>
    public bool IsExceedMaxPurchaseCount(int commodityId)
    {
        NormalCommodity commodity = GetNormalCommodity(commodityId);
        return commodity != null && commodity.IsExpiry;
    }

    /// <summary>上架商品在平台上的商品号，逗号分隔</summary>
    public string GetAllCommidityGoogleProductInfo()
    {
        StringBuilder sb = new StringBuilder();
        foreach (RechargeBaseInfo info in _rechargeBaseInfoDic.Values)
        {
            if (string.IsNullOrEmpty(info.ExtProductId1))
            {
                continue;
            }
            if (sb.Length > 0)
            {
                sb.Append(',');
            }
            sb.Append(info.ExtProductId1);
        }
        return sb.ToString();
    }

    /// <summary>
    /// 请求购买商品。能购买时由平台付款、服务器确认后才发出 OnPurchaseCommodityEvent；
    /// 这里没有付款渠道，不会购买成功。
    /// </summary>
    public PurchaseFailedType ReqPurchaseCommodity(int commodityId)
    {
        if (!IsOpen)
        {
            return PurchaseFailedType.RechargeNotOpen;
        }

        RechargeBaseInfo info = GetRechargeBaseInfo(commodityId);
        if (info == null)
        {
            return PurchaseFailedType.CommodityNotOnSell;
        }

        if (IsExceedMaxPurchaseCount(commodityId))
        {
            return PurchaseFailedType.CommodityExpiry;
        }

        RechargePrice price = info.CommodityPrice;
        if (price != null && price.PriceType == (int)CurrencyType.Soul
            && Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < price.Price)
        {
            return PurchaseFailedType.SoulNotEnough;
        }

        return PurchaseFailedType.ForbiddenRecharge;
    }

    /// <summary>
    /// 腾讯平台付款完成，要交给服务器验证后发货；树中没有这个请求消息，不发货也不当作充值成功。
    /// </summary>
    public void ReqRechargeTencentSuccess(string openId, string openKey, string payToken, int productId, string amt,
        string zoneId, string pf, string pfKey, int payType)
    {
        if (Global.DEBUG)
        {
            Debug.LogWarning("RechargeMgr: no message to send the Tencent payment to the server, product " + productId);
        }
    }
}
