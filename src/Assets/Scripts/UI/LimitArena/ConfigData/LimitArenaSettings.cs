/*
 * Indexes LimitArenaSetting rows by Id. LoadConfig fills the dictionary from a path,
 * OnAfterDeserialize rebuilds it from _configList, and OnBeforeSerialize writes the values back
 * into that list. GetConfigById and FindConfigById return the same result, null on a miss, but the
 * first also logs a warning when Global.DEBUG is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

[System.Serializable]
public class LimitArenaSettings
{
    private Dictionary<int, LimitArenaSetting> _configs;

    [SerializeField]
    private List<LimitArenaSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, LimitArenaSetting>(path, "Id");
    }

    /// <summary>
    /// Needs _configs to exist already: before LoadConfig or OnAfterDeserialize has run it is null,
    /// and TryGetValue then throws.
    /// </summary>
    public LimitArenaSetting GetConfigById(int id)
    {
        LimitArenaSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find LimitArenaSetting config for: " + id);
        }
        return config;
    }
    public LimitArenaSetting FindConfigById(int id)
    {
        LimitArenaSetting config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, LimitArenaSetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, LimitArenaSetting>();
        int count = _configList.Count;
        for (int i = 0; i < count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<LimitArenaSetting>();
        _configList.AddRange(_configs.Values);
    }
}
