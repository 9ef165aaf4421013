/*
 * One butterfly setting row: a ConfigId key and a RequireLevel, exposed as writable properties so
 * ConfigLoader fills them by column name.
 */
using System;
using UnityEngine;

[Serializable]
public class ButterflySetting
{
    [SerializeField]
    private int _configId;
    [SerializeField]
    private int _requireLevel;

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

    public int RequireLevel
    {
        get
        {
            return _requireLevel;
        }
        set
        {
            _requireLevel = value;
        }
    }
}
