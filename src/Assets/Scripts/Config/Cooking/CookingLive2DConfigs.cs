/*
 * Holds CookingLive2DConfig rows by Id in a dictionary that LoadConfig fills from a table through
 * ConfigLoader and OnAfterDeserialize rebuilds from the serialized list. OnBeforeSerialize writes
 * the dictionary back.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CookingLive2DConfigs
{
    private Dictionary<int, CookingLive2DConfig> _configs;

    [SerializeField]
    private List<CookingLive2DConfig> _configList;

    public List<CookingLive2DConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        // Replaces the whole dictionary; the serialized list stays unchanged until
        // OnBeforeSerialize runs.
        _configs = ConfigLoader.Load<int, CookingLive2DConfig>(path, "Id");
    }

    public CookingLive2DConfig GetConfigById(int id)
    {
        CookingLive2DConfig config;
        _configs.TryGetValue(id, out config);

        // GetConfigById and FindConfigById share the same lookup; only this one warns, and only
        // under Global.DEBUG.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingLive2DConfig config for: " + id);
        }
        return config;
    }

    public CookingLive2DConfig FindConfigById(int id)
    {
        CookingLive2DConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CookingLive2DConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingLive2DConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws on a duplicate Id.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingLive2DConfig>();
        _configList.AddRange(_configs.Values);
    }
}
