/*
 * Stores DestinyFightSetting rows keyed by ConfigId. LoadConfig builds a new dictionary from a
 * path and OnAfterDeserialize builds one from the serialized list, and OnBeforeSerialize turns it
 * back into a fresh list. Lookups fail on a null dictionary if neither builder has run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DestinyFightSettings
{
    private Dictionary<int, DestinyFightSetting> _configs;

    [SerializeField]
    private List<DestinyFightSetting> _configList;

    public List<DestinyFightSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DestinyFightSetting>(path, "ConfigId");
    }

    public DestinyFightSetting GetConfigById(int id)
    {
        DestinyFightSetting config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DestinyFightSetting config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Silent lookup with no warning, for callers that test the result for null themselves.
    /// </summary>
    public DestinyFightSetting FindConfigById(int id)
    {
        DestinyFightSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DestinyFightSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DestinyFightSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DestinyFightSetting>();
        // Any list edits made since the last rebuild are overwritten with the dictionary contents.
        _configList.AddRange(_configs.Values);
    }
}
