/*
 * Exam settings row: a ConfigId key, a NeedPlayerLevel, a Count, a Number and a RefreshCost int
 * array, each stored in a private serialized field behind a plain get/set property.
 */
using System;
using UnityEngine;

[Serializable]
public class ExamSetting
{
    [SerializeField]
    private int _configId;
    [SerializeField]
    private int _needPlayerLevel;
    [SerializeField]
    private int _count;
    [SerializeField]
    private int _number;
    [SerializeField]
    private int[] _refreshCost;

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

    public int Number
    {
        get
        {
            return _number;
        }
        set
        {
            _number = value;
        }
    }

    /// <summary>
    /// The array is returned by reference and may be null; nothing here checks its length, so
    /// callers that index it must do so themselves.
    /// </summary>
    public int[] RefreshCost
    {
        get
        {
            return _refreshCost;
        }
        set
        {
            _refreshCost = value;
        }
    }
}
