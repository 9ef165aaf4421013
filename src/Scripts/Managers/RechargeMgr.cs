/*
 * Keeps the client's copy of the recharge store, and fills it only from server messages.
 * OnResRechargeInfo rebuilds both dictionaries from ResRechargeInfoMessage, so the lookups, the
 * grouping, the platform id string and IsOpen all reflect the latest list. OnResPurchaseCommodity
 * then updates one normal commodity's count, keeps its rewards and raises the purchase and success
 * events. ReqPurchaseCommodity checks against the same dictionaries before paying, so the info
 * message must arrive first; before it, every request returns RechargeNotOpen. A fresh OnLogin
 * empties the state, which turns IsOpen off until the next info message.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// 充值：服务器上架的充值商品(RechargeBaseInfo，按商品 id)，普通商品的购买次数和奖励(NormalCommodity)，
/// 商品按分组(CommodityDisplayType，名字来自充值商店配置表)列出。
/// 充值只由平台付款、服务器确认：商品、购买次数和购买结果都只来自服务器的消息，本地从不当作购买成功。
/// 服务器开始游戏前发来上架商品和各自的购买次数(ResRechargeInfoMessage)，有商品时充值开启；
/// 购买交给平台 SDK 付款(SDKConnector.Pay)，付款到账由服务器确认(ResPurchaseCommodityMessage)；魂石价格的商品由服务器扣魂石后确认。登录时清空。
/// </summary>
public class RechargeMgr : GameSystem
{
    /// <summary>
    /// Every commodity on sale, keyed by CommodityId. Its Count alone decides IsOpen.
    /// </summary>
    private Dictionary<int, RechargeBaseInfo> _rechargeBaseInfoDic = new Dictionary<int, RechargeBaseInfo>();
    /// <summary>
    /// Holds only entries whose CommodityType is Normal, under the same id, together with their
    /// purchase counts. Any other type has no entry here.
    /// </summary>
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

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResRechargeInfoMessage += OnResRechargeInfo;
        protocol.OnResPurchaseCommodityMessage += OnResPurchaseCommodity;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        // The network singleton is null-checked before unsubscribing, so Destroy does not throw
        // once it is already released.
        if (net != null)
        {
            net.Protocol.OnResRechargeInfoMessage -= OnResRechargeInfo;
            net.Protocol.OnResPurchaseCommodityMessage -= OnResPurchaseCommodity;
        }
    }

    private void OnResRechargeInfo(Message message)
    {
        ResRechargeInfoMessage msg = (ResRechargeInfoMessage)message;
        // Both dictionaries are cleared first, so a commodity missing from a new message is taken
        // off sale rather than kept.
        _rechargeBaseInfoDic.Clear();
        _normalCommodityDic.Clear();
        List<RechargeBaseInfo> commodities = msg.GetCommodities();
        for (int i = 0; i < commodities.Count; i++)
        {
            RechargeBaseInfo info = commodities[i];
            _rechargeBaseInfoDic[info.CommodityId] = info;
            if ((CommodityType)info.CommodityType == CommodityType.Normal)
            {
                // Purchase counts are matched to commodities by list position i, so the two lists
                // in the message must line up in length and order. A later duplicate CommodityId
                // overwrites the earlier one.
                _normalCommodityDic[info.CommodityId] = new NormalCommodity(info, msg.GetPurchasedTimes()[i]);
            }
        }
        // The unlock state follows IsOpen, so an empty commodity list locks the Recharge system.
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Recharge, IsOpen);
        if (OnInitCommodityInfoEvent != null)
        {
            OnInitCommodityInfoEvent();
        }
    }

    // 服务器确认付款到账：记下购买次数和这次的奖励，通知购买成功
    private void OnResPurchaseCommodity(Message message)
    {
        ResPurchaseCommodityMessage msg = (ResPurchaseCommodityMessage)message;
        RechargeBaseInfo info = GetRechargeBaseInfo(msg.CommodityId);
        // A confirmation for a commodity that is not in the current list is dropped without
        // raising any event.
        if (info == null)
        {
            return;
        }
        CommodityType type = (CommodityType)info.CommodityType;
        NormalCommodity commodity = GetNormalCommodity(msg.CommodityId);
        if (commodity != null)
        {
            // The rewards are copied into a new list before PurchasedTimes is overwritten, so a
            // caller still holding the previous list keeps it unchanged. A commodity that is not
            // Normal leaves the previous reward list in place.
            _curNormalCommodityRewardList = new List<RewardItem>(commodity.GetRewardItemList());
            commodity.PurchasedTimes = msg.PurchasedTimes;
        }
        if (OnPurchaseCommodityEvent != null)
        {
            // Listeners get the count exactly as the server reports it, not a local increment.
            OnPurchaseCommodityEvent(msg.CommodityId, type, msg.PurchasedTimes);
        }
        if (OnRechargeSuccessEvent != null)
        {
            RechargeResult result = new RechargeResult();
            result.orderId = msg.OrderId;
            result.commodityId = msg.CommodityId;
            // currencyAmount goes through GetPriceCount, so a cash price of 600 is reported as 6.0
            // and a Soul price as the raw count.
            result.currencyAmount = GetPriceCount(info.CommodityPrice);
            result.isSuccess = true;
            OnRechargeSuccessEvent(result);
        }
    }

    public override void OnLogin(bool isInit)
    {
        // Only a fresh login (isInit) resets. Any other login keeps the state from the earlier
        // info message.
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
        // Example: a Soul price of 300 returns 300, while a cash price of 648 returns 6.48.
        if (price.PriceType == (int)CurrencyType.Soul)
        {
            return price.Price;
        }
        return price.Price / 100f;
    }

    public RechargeBaseInfo GetRechargeBaseInfo(int commodityId)
    {
        RechargeBaseInfo info;
        // An unknown id leaves info at its default, so callers get null.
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
            // Duplicates are removed with a linear Contains and the result is then sorted, so
            // display types 3, 1, 3 give [1, 3].
            if (!typeList.Contains(info.CommodityDisplayType))
            {
                typeList.Add(info.CommodityDisplayType);
            }
        }
        typeList.Sort();
        return typeList;
    }

    /// <summary>一个分组的上架商品，按商品 id</summary>
    public List<RechargeBaseInfo> GetCommodityList(int displayType)
    {
        List<RechargeBaseInfo> list = new List<RechargeBaseInfo>();
        foreach (RechargeBaseInfo info in _rechargeBaseInfoDic.Values)
        {
            if (info.CommodityDisplayType == displayType)
            {
                list.Add(info);
            }
        }
        // Dictionary order is not relied on; the list is sorted by CommodityId on every call.
        list.Sort((a, b) => a.CommodityId.CompareTo(b.CommodityId));
        return list;
    }

    /// <summary>普通商品是否已买到限购数量</summary>
    public bool IsExceedMaxPurchaseCount(int commodityId)
    {
        NormalCommodity commodity = GetNormalCommodity(commodityId);
        // A commodity with no NormalCommodity entry (not Normal, or not on sale) is never reported
        // as sold out.
        return commodity != null && commodity.IsExpiry;
    }

    /// <summary>上架商品在平台上的商品号，逗号分隔</summary>
    public string GetAllCommidityGoogleProductInfo()
    {
        StringBuilder sb = new StringBuilder();
        foreach (RechargeBaseInfo info in _rechargeBaseInfoDic.Values)
        {
            // Commodities without ExtProductId1 are skipped. The comma goes only between entries,
            // so ids A and B give "A,B", and none at all gives an empty string.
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
    /// 请求购买商品。能购买时交给平台 SDK 付款(魂石价格的交给服务器扣魂石)，服务器确认到账后才发出 OnPurchaseCommodityEvent；
    /// 付款失败或取消时什么都不会到账。
    /// </summary>
    public PurchaseFailedType ReqPurchaseCommodity(int commodityId)
    {
        // The checks run in this order and return the first failure. A None result means only that
        // a request went out, not that anything was bought.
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
        // The Soul check compares the player's current Soul with the price. The server still does
        // the deduction and the confirmation.
        if (price != null && price.PriceType == (int)CurrencyType.Soul
            && Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul < price.Price)
        {
            return PurchaseFailedType.SoulNotEnough;
        }

        if (price.PriceType == (int)CurrencyType.Soul)
        {
            // 魂石价格的商品由服务器扣魂石发货，同样以 ResPurchaseCommodityMessage 确认
            ReqPurchaseCommodityMessage req = new ReqPurchaseCommodityMessage();
            req.CommodityId = commodityId;
            Singleton<UnityNetWork>.Instance.SendMessage(req, false);
            return PurchaseFailedType.None;
        }

        PlayerBaseInfo player = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo;
        // A cash price goes to the SDK as stored (in cents), with quantity 1 and the player id as
        // a string. The outcome arrives later through OnResPurchaseCommodity.
        SDKConnector.Pay(price.Price, commodityId, 1, player.PlayerId.ToString(), PlatformUtil.rechargeCallBackUrl);
        return PurchaseFailedType.None;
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
