/*
 * Keeps CookingItemConfig rows keyed by Id, filled from a table by LoadConfig through ConfigLoader
 * or from the serialized list by OnAfterDeserialize. Any lookup before either call hits a null
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CookingItemConfigs
{
    private Dictionary<int, CookingItemConfig> _configs;

    [SerializeField]
    private List<CookingItemConfig> _configList;

    public List<CookingItemConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CookingItemConfig>(path, "Id");
    }

    public CookingItemConfig GetConfigById(int id)
    {
        CookingItemConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingItemConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// The silent counterpart of GetConfigById: a miss returns null and is never logged.
    /// </summary>
    public CookingItemConfig FindConfigById(int id)
    {
        CookingItemConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CookingItemConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingItemConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Builds a fresh list from the dictionary values each time, discarding the previous list
        // and its order.
        _configList = new List<CookingItemConfig>();
        _configList.AddRange(_configs.Values);
    }
}
