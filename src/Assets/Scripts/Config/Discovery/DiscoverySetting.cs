/*
 * Serializable settings row with a ConfigId key and a NeedPlayerLevel value, both plain get/set
 * properties over private serialized fields with no range checks.
 */
using System;
using UnityEngine;

[Serializable]
public class DiscoverySetting
{
    [SerializeField]
    private int _configId;
    [SerializeField]
    private int _needPlayerLevel;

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
}
