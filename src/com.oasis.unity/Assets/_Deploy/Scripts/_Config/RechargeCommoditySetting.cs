/*
 * Plain serializable row pairing a commodity type id, the key used by RechargeCommoditySettings,
 * with an int StringID; both are exposed through get/set properties with no checks.
 */
using UnityEngine;

[System.Serializable]
public class RechargeCommoditySetting
{
    [SerializeField]
    private int _commodityTypeID;

    [SerializeField]
    private int _stringID;

    public RechargeCommoditySetting()
    {
    }

    public int CommodityTypeID
    {
        get
        {
            return _commodityTypeID;
        }
        set
        {
            _commodityTypeID = value;
        }
    }

    public int StringID
    {
        get
        {
            return _stringID;
        }
        set
        {
            _stringID = value;
        }
    }
}
