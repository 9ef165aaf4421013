/*
 * A serializable setting row: ConfigId is the key UnlimitFightSettings indexes it by, and
 * NeedPlayerLevel is a plain int, both behind get/set properties.
 */
using UnityEngine;

[System.Serializable]
public class UnlimitFightSetting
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
