/*
 * Indexes WorldBossSetting rows by ConfigId. LoadConfig fills the dictionary through ConfigLoader,
 * and GetConfigById reads it. The two hooks move rows between the dictionary and the serialized
 * list in either direction.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WorldBossSettings
{
    private Dictionary<int, WorldBossSetting> _configs;

    [SerializeField]
    private List<WorldBossSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, WorldBossSetting>(path, "ConfigId");
    }

    public WorldBossSetting GetConfigById(int id)
    {
        WorldBossSetting cfg = null;
        // A missing id leaves cfg null, and the warning below appears only when Global.DEBUG is
        // set.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find WorldBossSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, WorldBossSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<WorldBossSetting>();
        _configList.AddRange(_configs.Values);
    }
}
