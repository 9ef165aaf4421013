/*
 * Indexes IchigoTrialSphereConfig rows by Id. LoadConfig replaces the map from a path and leaves
 * _configList untouched. OnAfterDeserialize rebuilds the map from that list, and OnBeforeSerialize
 * overwrites the list from the map, so the two match only after one of these calls.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IchigoTrialSphereConfigs
{
    private Dictionary<int, IchigoTrialSphereConfig> _configs;

    [SerializeField]
    private List<IchigoTrialSphereConfig> _configList;

    public List<IchigoTrialSphereConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, IchigoTrialSphereConfig>(path, "Id");
    }

    public IchigoTrialSphereConfig GetConfigById(int id)
    {
        IchigoTrialSphereConfig config;
        // TryGetValue leaves config null on a miss; the map itself must already exist.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find IchigoTrialSphereConfig config for: " + id);
        }
        return config;
    }

    public IchigoTrialSphereConfig FindConfigById(int id)
    {
        IchigoTrialSphereConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, IchigoTrialSphereConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, IchigoTrialSphereConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated Id throws and stops the rebuild part way.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<IchigoTrialSphereConfig>();
        _configList.AddRange(_configs.Values);
    }
}
