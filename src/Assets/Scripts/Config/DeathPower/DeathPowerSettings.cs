/*
 * Keeps DeathPowerSetting rows both as a serialized list and as a ConfigId-keyed dictionary.
 * Lookups read only the dictionary, so LoadConfig or OnAfterDeserialize must fill it first, and
 * OnBeforeSerialize writes it back into the list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DeathPowerSettings
{
    private Dictionary<int, DeathPowerSetting> _configs;

    [SerializeField]
    private List<DeathPowerSetting> _configList;

    public List<DeathPowerSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        // Passes "ConfigId" as the key name, matching the property that OnAfterDeserialize keys
        // on.
        _configs = ConfigLoader.Load<int, DeathPowerSetting>(path, "ConfigId");
    }

    public DeathPowerSetting GetConfigById(int id)
    {
        DeathPowerSetting config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DeathPowerSetting config for: " + id);
        }
        return config;
    }

    public DeathPowerSetting FindConfigById(int id)
    {
        DeathPowerSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so edits made by callers change what the lookups
    /// return.
    /// </summary>
    public Dictionary<int, DeathPowerSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DeathPowerSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DeathPowerSetting>();
        _configList.AddRange(_configs.Values);
    }
}
