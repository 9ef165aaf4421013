/*
 * A row keyed by ConfigID whose PlayerLevel array ParsePlayerLevel fills from a cell of
 * ';'-separated values through ConfigLoader.Split. The PlayerLevel getter returns the stored array
 * itself, so writes to its elements change this row.
 */
using UnityEngine;

[System.Serializable]
public class ResourceUpdateSetting
{
    [SerializeField]
    private int _configID;

    [SerializeField]
    private int[] _playerLevel;

    public ResourceUpdateSetting()
    {
    }

    public int ConfigID
    {
        get
        {
            return _configID;
        }
        set
        {
            _configID = value;
        }
    }

    public int[] PlayerLevel
    {
        get
        {
            return _playerLevel;
        }
        set
        {
            _playerLevel = value;
        }
    }

    public void ParsePlayerLevel(string text)
    {
        _playerLevel = ConfigLoader.Split(text, ';');
    }
}
