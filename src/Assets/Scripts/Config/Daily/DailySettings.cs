/*
 * Maps DailySetting rows by ConfigId. LoadConfig or OnAfterDeserialize must run before any lookup,
 * because each one replaces the dictionary that the lookups read. The serialized list changes only
 * when OnBeforeSerialize rebuilds it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DailySettings
{
    private Dictionary<int, DailySetting> _configs;

    [SerializeField]
    private List<DailySetting> _configList;

    public List<DailySetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DailySetting>(path, "ConfigId");
    }

    public DailySetting GetConfigById(int id)
    {
        DailySetting config;
        // A missing id leaves config null, and the warning below is logged only when Global.DEBUG
        // is set.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DailySetting config for: " + id);
        }
        return config;
    }

    public DailySetting FindConfigById(int id)
    {
        DailySetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DailySetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DailySetting>();
        // A duplicate ConfigId in the list makes Dictionary.Add throw, and a null list throws on
        // Count.
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DailySetting>();
        _configList.AddRange(_configs.Values);
    }
}
