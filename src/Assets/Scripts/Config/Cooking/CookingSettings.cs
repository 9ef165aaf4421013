/*
 * Indexes CookingSetting rows by ConfigId. LoadConfig reads them from a table through
 * ConfigLoader, OnAfterDeserialize rebuilds them from the serialized list, and OnBeforeSerialize
 * copies them back.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CookingSettings
{
    private Dictionary<int, CookingSetting> _configs;

    [SerializeField]
    private List<CookingSetting> _configList;

    public List<CookingSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        // ConfigId names the key column, so the loader reads the ConfigId property of each filled
        // row.
        _configs = ConfigLoader.Load<int, CookingSetting>(path, "ConfigId");
    }

    public CookingSetting GetConfigById(int id)
    {
        CookingSetting config;
        _configs.TryGetValue(id, out config);

        // A miss returns null; Global.DEBUG alone decides whether it is logged.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingSetting config for: " + id);
        }
        return config;
    }

    public CookingSetting FindConfigById(int id)
    {
        CookingSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CookingSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Repeated ConfigId values make Add throw here.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingSetting>();
        _configList.AddRange(_configs.Values);
    }
}
