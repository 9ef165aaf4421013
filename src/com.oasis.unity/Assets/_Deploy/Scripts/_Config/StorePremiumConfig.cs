/*
 * A serializable premium row. It holds its Id, the PremiumType it belongs to, Times (the purchase
 * count from which it applies) and Premium, which StorePremiumConfigs reads in ten-thousandths.
 */
using UnityEngine;

[System.Serializable]
public class StorePremiumConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _premiumType;

    [SerializeField]
    private int _times;

    /// <summary>
    /// A value of 10000 here becomes a multiplier of 1.0 once StorePremiumConfigs.GetPremium scales
    /// it.
    /// </summary>
    [SerializeField]
    private int _premium;

    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public int PremiumType
    {
        get
        {
            return _premiumType;
        }
        set
        {
            _premiumType = value;
        }
    }

    public int Times
    {
        get
        {
            return _times;
        }
        set
        {
            _times = value;
        }
    }

    public int Premium
    {
        get
        {
            return _premium;
        }
        set
        {
            _premium = value;
        }
    }
}
