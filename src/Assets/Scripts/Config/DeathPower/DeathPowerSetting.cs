/*
 * Serializable row holding just a ConfigId, which DeathPowerSettings uses as its dictionary key.
 */
using System;
using UnityEngine;

[Serializable]
public class DeathPowerSetting
{
    [SerializeField]
    private int _configId;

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
}
