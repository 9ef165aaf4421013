/*
 * Holds StoreSetting rows keyed by ConfigId. LoadConfig fills the dictionary from a path,
 * OnAfterDeserialize fills it from the serialized list, and OnBeforeSerialize copies it back.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StoreSettings
{
    private Dictionary<int, StoreSetting> _configs;

    [SerializeField]
    private List<StoreSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, StoreSetting>(path, "ConfigId");
    }

    public StoreSetting GetConfigById(int id)
    {
        StoreSetting cfg = null;
        // On a miss cfg stays null and is returned, and the log line needs Global.DEBUG.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find StoreSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StoreSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Each ConfigId must be unique, or Add throws.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StoreSetting>();
        _configList.AddRange(_configs.Values);
    }
}
