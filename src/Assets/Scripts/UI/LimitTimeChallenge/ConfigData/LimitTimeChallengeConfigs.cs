/*
 * Keeps LimitTimeChallengeConfig rows in a dictionary keyed by Id. LoadConfig fills it from a
 * path, and OnAfterDeserialize rebuilds it from _configList, which OnBeforeSerialize refills from
 * the dictionary's values. GetConfigById logs a warning under Global.DEBUG when an id is missing,
 * while FindConfigById returns null silently.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

[System.Serializable]
public class LimitTimeChallengeConfigs
{
    private Dictionary<int, LimitTimeChallengeConfig> _configs;

    [SerializeField]
    private List<LimitTimeChallengeConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, LimitTimeChallengeConfig>(path, "Id");
    }

    public LimitTimeChallengeConfig GetConfigById(int id)
    {
        LimitTimeChallengeConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find LimitTimeChallengeConfig config for: " + id);
        }
        return config;
    }
    public LimitTimeChallengeConfig FindConfigById(int id)
    {
        LimitTimeChallengeConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }
    
    public Dictionary<int, LimitTimeChallengeConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, LimitTimeChallengeConfig>();
        int count = _configList.Count;
        for (int i = 0; i < count; i++)
        {
            // A repeated Id makes Dictionary.Add throw, so the rebuild stops partway and keeps
            // only the entries added before the duplicate.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<LimitTimeChallengeConfig>();
        _configList.AddRange(_configs.Values);
    }
}
