using System;
using UnityEngine;

[Serializable]
public class ExchangeSetting
{
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _needPlayerLevel;       // 开启兑换需要的玩家等级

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
