/*
 * Arena config table with an id-keyed dictionary that is filled in one of two ways. LoadConfig
 * builds it from a file keyed by the Id column. OnAfterDeserialize rebuilds it from the serialized
 * list, and OnBeforeSerialize copies the dictionary's values back into that list. Both lookups
 * return null for a missing id; only GetConfigById warns, in debug.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ArenaConfigs
{
    private Dictionary<int, ArenaConfig> _configs;

    [SerializeField]
    private List<ArenaConfig> _configList;

    public List<ArenaConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ArenaConfig>(path, "Id");
    }

    public ArenaConfig GetConfigById(int id)
    {
        ArenaConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ArenaConfig config for: " + id);
        }
        return config;
    }

    public ArenaConfig FindConfigById(int id)
    {
        ArenaConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ArenaConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ArenaConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws if two list entries share an Id.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ArenaConfig>();
        _configList.AddRange(_configs.Values);
    }
}
