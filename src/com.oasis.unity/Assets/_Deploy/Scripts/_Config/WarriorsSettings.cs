/*
 * Indexes WarriorsSetting rows by ConfigId. LoadConfig fills the dictionary through ConfigLoader,
 * and GetConfigById reads it. The two hooks move rows between the dictionary and the serialized
 * list in either direction.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WarriorsSettings
{
    private Dictionary<int, WarriorsSetting> _configs;

    [SerializeField]
    private List<WarriorsSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, WarriorsSetting>(path, "ConfigId");
    }

    public WarriorsSetting GetConfigById(int id)
    {
        WarriorsSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find WarriorsSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, WarriorsSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<WarriorsSetting>();
        // The rebuilt list follows the dictionary's enumeration order, not the file's row order.
        _configList.AddRange(_configs.Values);
    }
}
