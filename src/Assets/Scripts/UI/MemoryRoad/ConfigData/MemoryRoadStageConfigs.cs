/*
 * Holds stage configs keyed by Id. LoadConfig fills the dictionary from a config file, or
 * OnAfterDeserialize rebuilds it from the serialized list, which OnBeforeSerialize refills from
 * the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MemoryRoadStageConfigs
{
    private Dictionary<int, MemoryRoadStageConfig> _configs;

    [SerializeField]
    private List<MemoryRoadStageConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MemoryRoadStageConfig>(path, "Id");
    }

    public MemoryRoadStageConfig GetConfigById(int id)
    {
        MemoryRoadStageConfig cfg = null;
        // LoadConfig or OnAfterDeserialize must have run first. An unknown id returns null and
        // logs a warning in debug builds.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find MemoryRoadStageConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MemoryRoadStageConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws on a repeated Id, so every Id in the list must be unique.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MemoryRoadStageConfig>();
        _configList.AddRange(_configs.Values);
    }
}
