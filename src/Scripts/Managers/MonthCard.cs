/// <summary>
/// 玩家的一张月卡(充值商品 CommodityId)：普通月卡或特权卡；有期限的卡剩余 Validity 天
/// </summary>
public class MonthCard
{
    public enum MonthCardType
    {
        Normal = 1,
        Privilege = 2,
    }

    private int _commodityId;
    private MonthCardType _type;
    private bool _isValidityCard;
    private int _validity;

    public MonthCard(int commodityId, MonthCardType type, bool isValidityCard)
    {
        _commodityId = commodityId;
        _type = type;
        _isValidityCard = isValidityCard;
    }

    public int CommodityId
    {
        get { return _commodityId; }
    }

    public MonthCardType Type
    {
        get { return _type; }
    }

    /// <summary>是否有期限(永久月卡没有)</summary>
    public bool IsValidityCard
    {
        get { return _isValidityCard; }
    }

    /// <summary>剩余天数</summary>
    public int Validity
    {
        get { return _validity; }
        set { _validity = value; }
    }
}
