/*
 * Holds one soul resonance settings row, a config id and an open level, each behind a plain
 * get/set property.
 */
using UnityEngine;

[System.Serializable]
public class SoulResonanceSetting
{
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _openLevel; // 开放等级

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
}
