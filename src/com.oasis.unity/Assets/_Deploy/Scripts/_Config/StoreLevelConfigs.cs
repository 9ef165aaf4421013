/*
 * Gives Id lookup for StoreLevelConfig rows through two readers. GetConfigById warns in debug
 * builds on a miss, and FindConfigById returns null quietly. Both need LoadConfig or
 * OnAfterDeserialize to have filled the dictionary first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StoreLevelConfigs
{
    private Dictionary<int, StoreLevelConfig> _configs;

    [SerializeField]
    private List<StoreLevelConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, StoreLevelConfig>(path, "Id");
    }

    public StoreLevelConfig GetConfigById(int id)
    {
        StoreLevelConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find StoreLevelConfig config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// Does the same lookup as GetConfigById without the warning, so a missing id gives null and no
    /// log even when Global.DEBUG is set.
    /// </summary>
    public StoreLevelConfig FindConfigById(int id)
    {
        StoreLevelConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StoreLevelConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StoreLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
