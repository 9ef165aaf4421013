/*
 * Keeps SoulSuppressSetting rows keyed by ConfigId, in a Dictionary for lookup and a List for
 * Unity serialization. LoadConfig or OnAfterDeserialize must run before GetConfigById, and
 * OnBeforeSerialize copies the dictionary back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulSuppressSettings
{
    private Dictionary<int, SoulSuppressSetting> _configs;

    [SerializeField]
    private List<SoulSuppressSetting> _configList;

    public void LoadConfig(string path)
    {
        // The key is named by the string "ConfigId", which must match the property name on
        // SoulSuppressSetting.
        _configs = ConfigLoader.Load<int, SoulSuppressSetting>(path, "ConfigId");
    }

    public SoulSuppressSetting GetConfigById(int id)
    {
        SoulSuppressSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulSuppressSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulSuppressSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulSuppressSetting>();
        _configList.AddRange(_configs.Values);
    }
}
