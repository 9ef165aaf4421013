/*
 * One row of the daily table: int Name and Desc, an Order, a NeedLevel, a Count, a
 * QuickCompleteCost, its rewards and a TargetSystem value. Each property wraps a serialized field
 * so that ConfigLoader can fill it by column name.
 */
using System;
using UnityEngine;

[Serializable]
public class DailyConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _name;
    [SerializeField]
    private int _desc;
    [SerializeField]
    private int _order;
    [SerializeField]
    private int _needLevel;
    [SerializeField]
    private int _count;
    [SerializeField]
    private int _quickCompleteCost;
    /// <summary>
    /// Filled from one cell with ';' between entries, each converted by ConfigLoader's rules for
    /// RewardItem; an empty cell gives an empty array.
    /// </summary>
    [SerializeField]
    private RewardItem[] _rewardItem;
    /// <summary>
    /// Converted by ConfigLoader according to TargetSystem's type: an enum accepts a number or a
    /// case-insensitive name, and other types take ','-separated public fields.
    /// </summary>
    [SerializeField]
    private TargetSystem _targetSystem;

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

    public int Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public int Desc
    {
        get
        {
            return _desc;
        }
        set
        {
            _desc = value;
        }
    }

    public int Order
    {
        get
        {
            return _order;
        }
        set
        {
            _order = value;
        }
    }

    public int NeedLevel
    {
        get
        {
            return _needLevel;
        }
        set
        {
            _needLevel = value;
        }
    }

    public int Count
    {
        get
        {
            return _count;
        }
        set
        {
            _count = value;
        }
    }

    public int QuickCompleteCost
    {
        get
        {
            return _quickCompleteCost;
        }
        set
        {
            _quickCompleteCost = value;
        }
    }

    /// <summary>
    /// The property and its type share the name RewardItem, so the column "RewardItem" finds this
    /// property.
    /// </summary>
    public RewardItem[] RewardItem
    {
        get
        {
            return _rewardItem;
        }
        set
        {
            _rewardItem = value;
        }
    }

    public TargetSystem TargetSystem
    {
        get
        {
            return _targetSystem;
        }
        set
        {
            _targetSystem = value;
        }
    }
}
