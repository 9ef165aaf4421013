/*
 * Indexes DeathPowerConfig rows by Id. GetConfigById and FindConfigById differ only in that
 * GetConfigById logs a warning for a missing id when Global.DEBUG is set. The list and the
 * dictionary are kept in step only by the two conversion methods.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DeathPowerConfigs
{
    private Dictionary<int, DeathPowerConfig> _configs;

    [SerializeField]
    private List<DeathPowerConfig> _configList;

    public List<DeathPowerConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        // Replaces the whole dictionary and leaves _configList as it was, so ConfigList stays
        // stale until OnBeforeSerialize runs.
        _configs = ConfigLoader.Load<int, DeathPowerConfig>(path, "Id");
    }

    public DeathPowerConfig GetConfigById(int id)
    {
        DeathPowerConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DeathPowerConfig config for: " + id);
        }
        return config;
    }

    public DeathPowerConfig FindConfigById(int id)
    {
        DeathPowerConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DeathPowerConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DeathPowerConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // A new list is made on each call; Dictionary value order is unspecified, so the list
        // order may differ from the source rows.
        _configList = new List<DeathPowerConfig>();
        _configList.AddRange(_configs.Values);
    }
}
