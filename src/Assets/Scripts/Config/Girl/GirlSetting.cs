/*
 * Serializable row holding a ConfigId and a NeedLevel int. GirlSettings looks rows up by ConfigId,
 * and the setters store any value without checks.
 */
using System;
using UnityEngine;

[Serializable]
public class GirlSetting
{
    [SerializeField]
    private int _configId;
    [SerializeField]
    private int _needLevel;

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
}
