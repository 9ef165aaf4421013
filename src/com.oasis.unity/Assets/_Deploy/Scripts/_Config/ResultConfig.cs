/*
 * One result row keyed by ConfigID, holding a Level, a ShowAmount and an EnchanceType array. The
 * Parse methods turn raw cell text into these values through ConfigLoader. ParseInt handles the
 * two single numbers, and Split reads the array cell, whose values are separated by ';'.
 */
using UnityEngine;

[System.Serializable]
public class ResultConfig
{
    [SerializeField]
    private int _configID;

    [SerializeField]
    private int _level;

    [SerializeField]
    private int[] _enchanceType;

    [SerializeField]
    private int _showAmount;

    public ResultConfig()
    {
    }

    public int ConfigID
    {
        get
        {
            return _configID;
        }
        set
        {
            _configID = value;
        }
    }

    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }

    /// <summary>
    /// Returns the stored array, not a copy; callers editing it change the config.
    /// </summary>
    public int[] EnchanceType
    {
        get
        {
            return _enchanceType;
        }
        set
        {
            _enchanceType = value;
        }
    }

    public int ShowAmount
    {
        get
        {
            return _showAmount;
        }
        set
        {
            _showAmount = value;
        }
    }

    public void ParseLevel(string text)
    {
        _level = ConfigLoader.ParseInt(text);
    }

    public void ParseShowAmount(string text)
    {
        _showAmount = ConfigLoader.ParseInt(text);
    }

    public void ParseEnchanceType(string text)
    {
        _enchanceType = ConfigLoader.Split(text, ';');
    }
}
