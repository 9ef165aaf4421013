/*
 * Keeps one MonthCard for each month-card commodity, fed by three sources: login recharge info,
 * purchase confirmations, and the free-privilege-card reply. Cards are created on first mention
 * through GetOrAddCard or the free-card path. Server messages overwrite counters, while a purchase
 * adds MONTH_DAYS locally and raises the events. Logout clears all cards and the free-card flag.
 */
using System.Collections.Generic;

/// <summary>
/// 月卡：服务器确认购买月卡类商品(RechargeMgr.OnPurchaseCommodityEvent)后记下这张卡(按商品 id)，
/// 有期限的卡加上一个月的天数，并发出 OnPurchasedMonthCardEvent / OnMonthCardValidityChangedEvent。
/// 每个玩家可以免费领一次特权卡(有期限)：服务器发来是否领过和领到的卡(ResFreePrivilegeCardMessage)。
/// 开始游戏前服务器发来上架的月卡类商品和玩家的购买次数、剩余天数(ResRechargeInfoMessage)。登出时清空。
/// </summary>
public class MonthCardMgr : GameSystem
{
    public enum ValidityChangedType
    {
        Add,
    }

    /// <summary>
    /// Days added locally for each purchase of a card with validity.
    /// </summary>
    private const int MONTH_DAYS = 30;

    /// <summary>
    /// One card per commodity id. A card is never removed except by the Clear on logout.
    /// </summary>
    private Dictionary<int, MonthCard> _monthCardDic = new Dictionary<int, MonthCard>();
    private bool _isUsedFreePrivilegeCard;

    public event Callback<int, ValidityChangedType, int> OnMonthCardValidityChangedEvent;   // 商品 id, 变化类型, 剩余天数
    public event Callback<int, bool> OnPurchasedMonthCardEvent;                            // 商品 id, 购买前是否已过期

    public override void Init()
    {
        Singleton<GameManager>.Instance.RechargeMgr.OnPurchaseCommodityEvent += OnPurchaseCommodity;
        Singleton<UnityNetWork>.Instance.Protocol.OnResFreePrivilegeCardMessage += OnResFreePrivilegeCard;
        Singleton<UnityNetWork>.Instance.Protocol.OnResRechargeInfoMessage += OnResRechargeInfo;
    }

    public override void Destroy()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResFreePrivilegeCardMessage -= OnResFreePrivilegeCard;
            net.Protocol.OnResRechargeInfoMessage -= OnResRechargeInfo;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.RechargeMgr.OnPurchaseCommodityEvent -= OnPurchaseCommodity;
        }
    }

    public override void OnLogout()
    {
        _monthCardDic.Clear();
        _isUsedFreePrivilegeCard = false;
    }

    /// <summary>是否领过免费特权卡</summary>
    public bool IsUsedFreePrivilegeCard
    {
        get { return _isUsedFreePrivilegeCard; }
    }

    /// <summary>领免费特权卡</summary>
    public void ReqGetFreePrivilegeCard()
    {
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqGetFreePrivilegeCardMessage());
    }

    private void OnResFreePrivilegeCard(Message message)
    {
        ResFreePrivilegeCardMessage msg = (ResFreePrivilegeCardMessage)message;
        // The flag updates even when no card comes with the reply.
        _isUsedFreePrivilegeCard = msg.IsUsed == 1;
        if (msg.CommodityId == 0)
        {
            return;
        }

        MonthCard card = null;
        if (!_monthCardDic.TryGetValue(msg.CommodityId, out card))
        {
            // A new free card is a Privilege card with validity. An existing card keeps its type,
            // and only its days are replaced.
            card = new MonthCard(msg.CommodityId, MonthCard.MonthCardType.Privilege, true);
            _monthCardDic.Add(msg.CommodityId, card);
        }
        card.Validity = msg.Validity;
    }

    private void OnResRechargeInfo(Message message)
    {
        ResRechargeInfoMessage msg = (ResRechargeInfoMessage)message;
        List<RechargeBaseInfo> commodities = msg.GetCommodities();
        // Commodities, purchase counts and validities are parallel lists read at the same index i,
        // so skipping Normal commodities does not shift them.
        for (int i = 0; i < commodities.Count; i++)
        {
            CommodityType type = (CommodityType)commodities[i].CommodityType;
            if (type == CommodityType.Normal)
            {
                continue;
            }
            MonthCard card = GetOrAddCard(commodities[i].CommodityId, type);
            // Server values replace any days or counts added locally.
            card.PurchasedTimes = msg.GetPurchasedTimes()[i];
            card.Validity = msg.GetValidities()[i];
        }
    }

    private MonthCard GetOrAddCard(int commodityId, CommodityType type)
    {
        MonthCard card = null;
        if (!_monthCardDic.TryGetValue(commodityId, out card))
        {
            // Privilege commodities become Privilege cards and all others become Normal. Only
            // PermanentMonthCard gets no validity.
            MonthCard.MonthCardType cardType = type == CommodityType.Privilege ? MonthCard.MonthCardType.Privilege : MonthCard.MonthCardType.Normal;
            card = new MonthCard(commodityId, cardType, type != CommodityType.PermanentMonthCard);
            _monthCardDic.Add(commodityId, card);
        }
        return card;
    }

    public bool HasMonthCard(MonthCard.MonthCardType type)
    {
        foreach (MonthCard card in _monthCardDic.Values)
        {
            // A permanent card always counts. A card with validity counts only while it has days
            // left.
            if (card.Type == type && (!card.IsValidityCard || card.Validity > 0))
            {
                return true;
            }
        }
        return false;
    }

    public MonthCard GetMonthCard(int commodityId)
    {
        MonthCard card = null;
        _monthCardDic.TryGetValue(commodityId, out card);
        return card;
    }

    /// <summary>某种卡(第一张)，没有时为 null</summary>
    public MonthCard GetMonthCard(MonthCard.MonthCardType type)
    {
        // Returns the first match in dictionary enumeration, including cards that have run out.
        foreach (MonthCard card in _monthCardDic.Values)
        {
            if (card.Type == type)
            {
                return card;
            }
        }
        return null;
    }

    private void OnPurchaseCommodity(int commodityId, CommodityType type, int purchaseCount)
    {
        if (type == CommodityType.Normal)
        {
            return;
        }

        MonthCard card = GetOrAddCard(commodityId, type);
        // The count from the purchase event replaces the stored count.
        card.PurchasedTimes = purchaseCount;

        // Read before days are added. For example, validity 0 gives true and becomes 30, while
        // validity 5 gives false and becomes 35.
        bool isExpiry = card.IsValidityCard && card.Validity <= 0;
        if (card.IsValidityCard)
        {
            card.Validity += MONTH_DAYS;
            if (OnMonthCardValidityChangedEvent != null)
            {
                OnMonthCardValidityChangedEvent(commodityId, ValidityChangedType.Add, card.Validity);
            }
        }

        if (OnPurchasedMonthCardEvent != null)
        {
            OnPurchasedMonthCardEvent(commodityId, isExpiry);
        }
    }
}
