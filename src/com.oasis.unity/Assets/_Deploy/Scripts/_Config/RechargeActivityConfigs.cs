/*
 * Indexes RechargeActivityConfig rows by ActivityType in a dictionary built by LoadConfig from the
 * table's ActivityType column or rebuilt from the serialized list by OnAfterDeserialize.
 * GetConfigById and FindConfigById share the same lookup, and the first adds a debug warning on a
 * miss. ConfigList exposes the list itself, which LoadConfig does not update; the list matches the
 * dictionary only after OnBeforeSerialize or a rebuild.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RechargeActivityConfigs
{
    private Dictionary<int, RechargeActivityConfig> _configs;

    [SerializeField]
    private List<RechargeActivityConfig> _configList;

    public RechargeActivityConfigs()
    {
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, RechargeActivityConfig>(path, "ActivityType");
    }

    public RechargeActivityConfig GetConfigById(int id)
    {
        RechargeActivityConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG)
        {
            if (cfg == null)
            {
                Debug.LogWarning("Failed to find RechargeActivityConfig config for: " + id);
            }
        }

        return cfg;
    }

    public RechargeActivityConfig FindConfigById(int id)
    {
        RechargeActivityConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public Dictionary<int, RechargeActivityConfig> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, RechargeActivityConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws on a repeated ActivityType, so the list must hold unique keys.
            _configs.Add(_configList[i].ActivityType, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<RechargeActivityConfig>();
        _configList.AddRange(_configs.Values);
    }

    public List<RechargeActivityConfig> ConfigList
    {
        get
        {
            return _configList;
        }
    }
}
