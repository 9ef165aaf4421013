/*
 * Holds announcement configs keyed by AnnouncementID in _configs. The dictionary is filled either
 * by LoadConfig from a path or by OnAfterDeserialize from the serialized _configList, and
 * OnBeforeSerialize copies its values back into the list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AnnouncementConfigs
{
    private Dictionary<int, AnnouncementConfig> _configs;

    [SerializeField]
    private List<AnnouncementConfig> _configList;

    public List<AnnouncementConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, AnnouncementConfig>(path, "AnnouncementID");
    }

    public AnnouncementConfig GetConfigById(int id)
    {
        AnnouncementConfig config;
        _configs.TryGetValue(id, out config);

        // Both lookups return null for a missing id; only this one warns, and only when
        // Global.DEBUG is true.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find AnnouncementConfig config for: " + id);
        }
        return config;
    }

    public AnnouncementConfig FindConfigById(int id)
    {
        AnnouncementConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, AnnouncementConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AnnouncementConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws when the list holds the same AnnouncementID twice.
            _configs.Add(_configList[i].AnnouncementID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<AnnouncementConfig>();
        _configList.AddRange(_configs.Values);
    }
}
