/*
 * Indexes UnlimitFightSetting rows by ConfigId. LoadConfig fills the dictionary from a file
 * through ConfigLoader, and GetConfigById reads it. OnAfterDeserialize rebuilds the dictionary
 * from the serialized list, and OnBeforeSerialize rebuilds the list from the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UnlimitFightSettings
{
    private Dictionary<int, UnlimitFightSetting> _configs;

    [SerializeField]
    private List<UnlimitFightSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, UnlimitFightSetting>(path, "ConfigId");
    }

    public UnlimitFightSetting GetConfigById(int id)
    {
        UnlimitFightSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find UnlimitFightSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, UnlimitFightSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws on a repeated ConfigId, so the list must hold each key once.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<UnlimitFightSetting>();
        _configList.AddRange(_configs.Values);
    }
}
