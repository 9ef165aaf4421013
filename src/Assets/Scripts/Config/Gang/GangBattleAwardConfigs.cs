/*
 * Id-keyed table of GangBattleAwardConfig rows. LoadConfig or the serialized list fills the
 * _configs dictionary, and OnBeforeSerialize writes the dictionary back into a list. Lookups here
 * go by Id only; nothing in this class searches by MinRank or MaxRank.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GangBattleAwardConfigs
{
    private Dictionary<int, GangBattleAwardConfig> _configs;

    [SerializeField]
    private List<GangBattleAwardConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, GangBattleAwardConfig>(path, "Id");
    }

    public GangBattleAwardConfig GetConfigById(int id)
    {
        GangBattleAwardConfig config;
        // TryGetValue leaves config null when the id is absent.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find GangBattleAwardConfig config for: " + id);
        }
        return config;
    }

    public GangBattleAwardConfig FindConfigById(int id)
    {
        GangBattleAwardConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, GangBattleAwardConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    /// <summary>
    /// This is a method rather than a property. It returns the serialized list itself, which
    /// LoadConfig leaves untouched.
    /// </summary>
    public List<GangBattleAwardConfig> ConfigList()
    {
        return _configList;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangBattleAwardConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GangBattleAwardConfig>();
        _configList.AddRange(_configs.Values);
    }
}
