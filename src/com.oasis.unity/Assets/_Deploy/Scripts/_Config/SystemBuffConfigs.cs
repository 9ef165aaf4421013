/*
 * Provides SystemBuffConfig rows by Id from a dictionary filled by LoadConfig or rebuilt by
 * OnAfterDeserialize from the serialized list. OnBeforeSerialize refreshes that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SystemBuffConfigs
{
    private Dictionary<int, SystemBuffConfig> _configs;

    [SerializeField]
    private List<SystemBuffConfig> _configList;

    public void LoadConfig(string path)
    {
        // Loads the subclass SystemBuffConfig, so the returned rows have GetBuffAttributeDesc
        // available.
        _configs = ConfigLoader.Load<int, SystemBuffConfig>(path, "Id");
    }

    public SystemBuffConfig GetConfigById(int id)
    {
        SystemBuffConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SystemBuffConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SystemBuffConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Each Id must be unique across the list, or Add throws.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SystemBuffConfig>();
        _configList.AddRange(_configs.Values);
    }
}
