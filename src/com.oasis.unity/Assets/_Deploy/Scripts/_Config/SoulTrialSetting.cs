/*
 * Holds one soul trial settings row: a config id, a player level requirement, a first level, a
 * cost for adding a count and three gold-related numbers. No member combines these values, and
 * each property reads or writes its private field directly.
 */
using UnityEngine;

[System.Serializable]
public class SoulTrialSetting
{
    /// <summary>
    /// No range checks are made, so zero or negative table values pass through unchanged. Unity
    /// stores these fields by name, so renaming one loses saved data.
    /// </summary>
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _needPlayerLevel;

    [SerializeField]
    private int _firstLevel;

    [SerializeField]
    private int _addCountCost;

    [SerializeField]
    private int _goldBase;

    [SerializeField]
    private int _goldLevelBase;

    [SerializeField]
    private int _playerLevelRatio;

    public int ConfigId
    {
        get
        {
            return _configId;
        }
        set
        {
            _configId = value;
        }
    }

    public int NeedPlayerLevel
    {
        get
        {
            return _needPlayerLevel;
        }
        set
        {
            _needPlayerLevel = value;
        }
    }

    public int FirstLevel
    {
        get
        {
            return _firstLevel;
        }
        set
        {
            _firstLevel = value;
        }
    }

    public int AddCountCost
    {
        get
        {
            return _addCountCost;
        }
        set
        {
            _addCountCost = value;
        }
    }

    public int GoldBase
    {
        get
        {
            return _goldBase;
        }
        set
        {
            _goldBase = value;
        }
    }

    public int GoldLevelBase
    {
        get
        {
            return _goldLevelBase;
        }
        set
        {
            _goldLevelBase = value;
        }
    }

    public int PlayerLevelRatio
    {
        get
        {
            return _playerLevelRatio;
        }
        set
        {
            _playerLevelRatio = value;
        }
    }
}
