/*
 * Offers ConfigId lookups over DiscoverySetting rows. Both lookups read a dictionary that comes
 * from LoadConfig or OnAfterDeserialize and must exist before they are called. OnBeforeSerialize
 * copies the dictionary's values into a new serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DiscoverySettings
{
    private Dictionary<int, DiscoverySetting> _configs;

    [SerializeField]
    private List<DiscoverySetting> _configList;

    public List<DiscoverySetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DiscoverySetting>(path, "ConfigId");
    }

    public DiscoverySetting GetConfigById(int id)
    {
        DiscoverySetting config;
        _configs.TryGetValue(id, out config);

        // The warning is the only difference from FindConfigById; both return null on a miss.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DiscoverySetting config for: " + id);
        }
        return config;
    }

    public DiscoverySetting FindConfigById(int id)
    {
        DiscoverySetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DiscoverySetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        // Rebuilds from scratch on each call, and a null list or a repeated ConfigId makes it
        // throw.
        _configs = new Dictionary<int, DiscoverySetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DiscoverySetting>();
        _configList.AddRange(_configs.Values);
    }
}
