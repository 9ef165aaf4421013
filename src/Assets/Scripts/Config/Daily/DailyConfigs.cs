/*
 * Holds DailyConfig rows in an int-keyed dictionary for lookup by Id, with a serialized list as a
 * second form of the same rows. LoadConfig fills the dictionary from a path, OnAfterDeserialize
 * rebuilds it from the list, and OnBeforeSerialize copies its values back into the list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailyConfigs
{
    /// <summary>
    /// Not serialized, and null until LoadConfig or OnAfterDeserialize runs; both lookups throw
    /// before then.
    /// </summary>
    private Dictionary<int, DailyConfig> _configs;

    [SerializeField]
    private List<DailyConfig> _configList;

    public List<DailyConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DailyConfig>(path, "Id");
    }

    public DailyConfig GetConfigById(int id)
    {
        DailyConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DailyConfig config for: " + id);
        }
        return config;
    }

    public DailyConfig FindConfigById(int id)
    {
        DailyConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DailyConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DailyConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DailyConfig>();
        _configList.AddRange(_configs.Values);
    }
}
