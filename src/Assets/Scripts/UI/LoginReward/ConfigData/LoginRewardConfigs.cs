/*
 * Keeps LoginRewardConfig rows in a dictionary keyed by Id. LoadConfig fills it from a path, and
 * OnAfterDeserialize rebuilds it from the serialized _configList, which OnBeforeSerialize refills
 * from the dictionary. Both lookups return null for an unknown id, and GetConfigById also warns
 * when Global.DEBUG is set.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

[System.Serializable]
public class LoginRewardConfigs
{
    private Dictionary<int, LoginRewardConfig> _configs;

    [SerializeField]
    private List<LoginRewardConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, LoginRewardConfig>(path, "Id");
    }

    public LoginRewardConfig GetConfigById(int id)
    {
        LoginRewardConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find LoginRewardConfig config for: " + id);
        }
        return config;
    }
    /// <summary>
    /// Returns null on a miss without logging, even when Global.DEBUG is set.
    /// </summary>
    public LoginRewardConfig FindConfigById(int id)
    {
        LoginRewardConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }
    
    public Dictionary<int, LoginRewardConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, LoginRewardConfig>();
        int count = _configList.Count;
        for (int i = 0; i < count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<LoginRewardConfig>();
        _configList.AddRange(_configs.Values);
    }
}
