/*
 * Holds one row of escort settings in private fields marked [SerializeField], so Unity serializes
 * them, while public properties read and write those fields. Every property is a plain
 * pass-through with no range check, so a value set through a property is exactly what Unity
 * serializes.
 */
using UnityEngine;

/// <summary>护送的系统设置(ThroughBoundedSetting 表)：开放等级，最高星级，运送时间(秒)，刷新一次星级的魂钻，每日护送、打劫次数，基础奖励(金币)</summary>
[System.Serializable]
public class EscortBoundedSetting
{
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _openLevel;

    /// <summary>
    /// _maxStar is stored as-is; nothing here keeps it at or above 1.
    /// </summary>
    [SerializeField]
    private int _maxStar;

    /// <summary>
    /// Held as an int, so only whole seconds can be stored.
    /// </summary>
    [SerializeField]
    private int _totalTime;

    [SerializeField]
    private int _onceCost;

    [SerializeField]
    private int _escortTimes;

    [SerializeField]
    private int _robTimes;

    [SerializeField]
    private int _baseGold;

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

    public int OpenLevel
    {
        get
        {
            return _openLevel;
        }
        set
        {
            _openLevel = value;
        }
    }

    public int MaxStar
    {
        get
        {
            return _maxStar;
        }
        set
        {
            _maxStar = value;
        }
    }

    public int TotalTime
    {
        get
        {
            return _totalTime;
        }
        set
        {
            _totalTime = value;
        }
    }

    public int OnceCost
    {
        get
        {
            return _onceCost;
        }
        set
        {
            _onceCost = value;
        }
    }

    public int EscortTimes
    {
        get
        {
            return _escortTimes;
        }
        set
        {
            _escortTimes = value;
        }
    }

    public int RobTimes
    {
        get
        {
            return _robTimes;
        }
        set
        {
            _robTimes = value;
        }
    }

    public int BaseGold
    {
        get
        {
            return _baseGold;
        }
        set
        {
            _baseGold = value;
        }
    }
}
