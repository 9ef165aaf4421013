/*
 * Maps IchigoTrialSetting rows by ConfigId, loaded through ConfigLoader or rebuilt from
 * _configList after deserialization, and copied back to the list before serialization.
 * GetConfigById warns in debug builds when an id is missing and FindConfigById does not; both
 * return null then.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IchigoTrialSettings
{
    private Dictionary<int, IchigoTrialSetting> _configs;

    [SerializeField]
    private List<IchigoTrialSetting> _configList;

    public List<IchigoTrialSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, IchigoTrialSetting>(path, "ConfigId");
    }

    public IchigoTrialSetting GetConfigById(int id)
    {
        IchigoTrialSetting config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find IchigoTrialSetting config for: " + id);
        }
        return config;
    }

    public IchigoTrialSetting FindConfigById(int id)
    {
        IchigoTrialSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, IchigoTrialSetting> Configs
    {
        get
        {
            // This is the live map, not a copy, so changes made through it affect every later
            // lookup.
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, IchigoTrialSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Duplicate ConfigId values throw here.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<IchigoTrialSetting>();
        // Replaces the list with a new one in dictionary order.
        _configList.AddRange(_configs.Values);
    }
}
