/*
 * Holds GirlSetting rows keyed by ConfigId, the same column LoadConfig passes to ConfigLoader and
 * OnAfterDeserialize uses as the key. GetConfigById and FindConfigById both read the _configs
 * dictionary; the first also logs when the id is absent and Global.DEBUG is true.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GirlSettings
{
    private Dictionary<int, GirlSetting> _configs;

    [SerializeField]
    private List<GirlSetting> _configList;

    public List<GirlSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, GirlSetting>(path, "ConfigId");
    }

    public GirlSetting GetConfigById(int id)
    {
        GirlSetting config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find GirlSetting config for: " + id);
        }
        return config;
    }

    public GirlSetting FindConfigById(int id)
    {
        GirlSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// The returned dictionary is the live one that both lookups use.
    /// </summary>
    public Dictionary<int, GirlSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GirlSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GirlSetting>();
        // Builds a new list on every call, so the previous list object is dropped rather than
        // cleared.
        _configList.AddRange(_configs.Values);
    }
}
