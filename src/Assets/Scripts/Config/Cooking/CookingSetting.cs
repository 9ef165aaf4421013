/*
 * A cooking setting row identified only by ConfigId, the key that CookingSettings uses.
 */
using System;
using UnityEngine;

[Serializable]
public class CookingSetting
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
