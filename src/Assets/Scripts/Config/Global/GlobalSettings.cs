/*
 * Holds GlobalSetting rows keyed by ConfigId. LoadConfig or OnAfterDeserialize fills the map,
 * GetConfigById and FindConfigById read it, and OnBeforeSerialize copies it back into the
 * serialized list. The map starts null, so a lookup before either fill throws.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GlobalSettings
{
    private Dictionary<int, GlobalSetting> _configs;

    [SerializeField]
    private List<GlobalSetting> _configList;

    public List<GlobalSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, GlobalSetting>(path, "ConfigId");
    }

    public GlobalSetting GetConfigById(int id)
    {
        GlobalSetting config;
        // A missing id leaves config null. Only debug builds log the miss, and FindConfigById
        // stays silent.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find GlobalSetting config for: " + id);
        }
        return config;
    }

    public GlobalSetting FindConfigById(int id)
    {
        GlobalSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, GlobalSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GlobalSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws on a repeated ConfigId.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GlobalSetting>();
        // The new list follows dictionary order, not the order of the earlier list.
        _configList.AddRange(_configs.Values);
    }
}
