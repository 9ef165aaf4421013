/*
 * Indexes WarriorsRatioKConfig rows by Id. LoadConfig fills the dictionary from a file through
 * ConfigLoader, and GetConfigById looks rows up, giving null on a miss. The two hooks copy rows
 * between the dictionary and the serialized list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class WarriorsRatioKConfigs
{
    private Dictionary<int, WarriorsRatioKConfig> _configs;

    [SerializeField]
    private List<WarriorsRatioKConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, WarriorsRatioKConfig>(path, "Id");
    }

    public WarriorsRatioKConfig GetConfigById(int id)
    {
        WarriorsRatioKConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find WarriorsRatioKConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, WarriorsRatioKConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws ArgumentException on a repeated Id, so one duplicate row stops the
            // rebuild and leaves the dictionary part-filled.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<WarriorsRatioKConfig>();
        _configList.AddRange(_configs.Values);
    }
}
