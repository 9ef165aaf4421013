/*
 * A serializable setting row holding ConfigId, the key WarriorsSettings indexes it by, and
 * SystemOpenLevel, both as plain get/set int properties.
 */
using UnityEngine;

[System.Serializable]
public class WarriorsSetting
{
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _systemOpenLevel;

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

    public int SystemOpenLevel
    {
        get
        {
            return _systemOpenLevel;
        }
        set
        {
            _systemOpenLevel = value;
        }
    }
}
