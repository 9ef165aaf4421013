/*
 * Keeps LimitArenaConfig entries in a dictionary keyed by Id. LoadConfig fills it from a path, and
 * OnAfterDeserialize rebuilds it from _configList, which OnBeforeSerialize refills from the
 * dictionary's values. Both lookups return null for an unknown id, but only GetConfigById also
 * logs a warning when Global.DEBUG is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

[System.Serializable]
public class LimitArenaConfigs
{
    private Dictionary<int, LimitArenaConfig> _configs;

    [SerializeField]
    private List<LimitArenaConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, LimitArenaConfig>(path, "Id");
    }

    public LimitArenaConfig GetConfigById(int id)
    {
        LimitArenaConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find LimitArenaConfig config for: " + id);
        }
        return config;
    }
    public LimitArenaConfig FindConfigById(int id)
    {
        LimitArenaConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, LimitArenaConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, LimitArenaConfig>();
        int count = _configList.Count;
        for (int i = 0; i < count; i++)
        {
            // Dictionary.Add throws on a repeated Id, so every entry in the list must have a
            // distinct Id.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<LimitArenaConfig>();
        _configList.AddRange(_configs.Values);
    }
}
