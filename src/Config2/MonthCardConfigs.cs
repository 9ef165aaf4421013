/*
 * Holds month-card configs in two forms: a dictionary keyed by MonthlyCardTaskID for lookups, and
 * a serialized list. LoadConfig or OnAfterDeserialize must fill the dictionary before any lookup,
 * because the lookups read _configs directly. OnBeforeSerialize copies the dictionary back into
 * the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MonthCardConfigs
{
    private Dictionary<int, MonthCardConfig> _configs;

    [SerializeField]
    private List<MonthCardConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MonthCardConfig>(path, "MonthlyCardTaskID");
    }

    public MonthCardConfig GetConfigById(int id)
    {
        MonthCardConfig cfg = null;
        // TryGetValue leaves cfg null on a miss, so the caller gets null. The warning is logged
        // only when Global.DEBUG is set.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find MonthCardConfig config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// LoadConfig does not update this list. It holds whatever was last deserialized or written by
    /// OnBeforeSerialize.
    /// </summary>
    public List<MonthCardConfig> ConfigList { get { return _configList; } }

    public MonthCardConfig GetConfigByMissionId(int missionId)
    {
        // This is a linear scan. If several rows share a mission id, the one returned depends on
        // the dictionary's enumeration order. With no match, it returns null.
        foreach (MonthCardConfig cfg in _configs.Values)
        {
            if (cfg.MissionID == missionId)
            {
                return cfg;
            }
        }
        return null;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MonthCardConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws on a repeated MonthlyCardTaskID, so duplicate rows in the list
            // stop the rebuild.
            _configs.Add(_configList[i].MonthlyCardTaskID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MonthCardConfig>();
        _configList.AddRange(_configs.Values);
    }
}
