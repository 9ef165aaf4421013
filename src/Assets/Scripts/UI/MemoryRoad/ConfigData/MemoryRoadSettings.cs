/*
 * Indexes MemoryRoadSetting rows by ConfigId. LoadConfig fills the dictionary from a path,
 * OnAfterDeserialize rebuilds it from _configList, and OnBeforeSerialize copies the values back
 * into that list. GetConfigById logs a warning under Global.DEBUG when a ConfigId is missing,
 * while FindConfigById returns null silently.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

[System.Serializable]
public class MemoryRoadSettings
{
    private Dictionary<int, MemoryRoadSetting> _configs;

    [SerializeField]
    private List<MemoryRoadSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MemoryRoadSetting>(path, "ConfigId");
    }

    /// <summary>
    /// Needs _configs to exist already: before LoadConfig or OnAfterDeserialize has run it is null,
    /// and TryGetValue then throws.
    /// </summary>
    public MemoryRoadSetting GetConfigById(int id)
    {
        MemoryRoadSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find MemoryRoadSetting config for: " + id);
        }
        return config;
    }
    public MemoryRoadSetting FindConfigById(int id)
    {
        MemoryRoadSetting config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, MemoryRoadSetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MemoryRoadSetting>();
        int count = _configList.Count;
        for (int i = 0; i < count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MemoryRoadSetting>();
        _configList.AddRange(_configs.Values);
    }
}
