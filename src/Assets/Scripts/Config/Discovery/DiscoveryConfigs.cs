/*
 * Keeps DiscoveryConfig rows in a dictionary keyed by Id, filled by LoadConfig from a path or by
 * OnAfterDeserialize from the serialized list. OnBeforeSerialize mirrors the dictionary back to
 * that list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DiscoveryConfigs
{
    private Dictionary<int, DiscoveryConfig> _configs;

    [SerializeField]
    private List<DiscoveryConfig> _configList;

    /// <summary>
    /// Returns the serialized list itself, which LoadConfig does not touch, so it can be null or
    /// out of date after a load.
    /// </summary>
    public List<DiscoveryConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DiscoveryConfig>(path, "Id");
    }

    public DiscoveryConfig GetConfigById(int id)
    {
        DiscoveryConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DiscoveryConfig config for: " + id);
        }
        return config;
    }

    public DiscoveryConfig FindConfigById(int id)
    {
        DiscoveryConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DiscoveryConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    /// <summary>
    /// Starts from an empty dictionary, so ids loaded earlier by LoadConfig are dropped.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DiscoveryConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DiscoveryConfig>();
        _configList.AddRange(_configs.Values);
    }
}
