/*
 * Keeps GangBagConfig rows in an Id-keyed dictionary for lookups and in a list for serialization.
 * The dictionary comes from LoadConfig, or from OnAfterDeserialize, which adds each list row in
 * order. OnBeforeSerialize replaces the list with the dictionary's values.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GangBagConfigs
{
    private Dictionary<int, GangBagConfig> _configs;

    [SerializeField]
    private List<GangBagConfig> _configList;

    public List<GangBagConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, GangBagConfig>(path, "Id");
    }

    public GangBagConfig GetConfigById(int id)
    {
        GangBagConfig config;
        // On a missing id, config is null; with Global.DEBUG set, GetConfigById(7) for an absent 7
        // logs one warning and still returns null.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find GangBagConfig config for: " + id);
        }
        return config;
    }

    public GangBagConfig FindConfigById(int id)
    {
        GangBagConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, GangBagConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangBagConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GangBagConfig>();
        _configList.AddRange(_configs.Values);
    }
}
