/// <summary>
/// Holds a commodity id, its price as unparsed text and a count, all set once by the constructor
/// without validation and then exposed only through getters, so they never change afterwards.
/// </summary>
public class ChargeActive
{
    private int _commodityId;
    private string _commodityPrice;
    private int _countNum;

    public ChargeActive(int commodityId, string commodityPrice, int countNum)
    {
        _commodityId = commodityId;
        _commodityPrice = commodityPrice;
        _countNum = countNum;
    }

    public int CommodityId
    {
        get {
            return _commodityId;
        }
    }

    public string CommodityPrice
    {
        get {
            return _commodityPrice;
        }
    }

    public int CountNum
    {
        get {
            return _countNum;
        }
    }
}
