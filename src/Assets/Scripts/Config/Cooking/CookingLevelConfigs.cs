/*
 * Maps Id to CookingLevelConfig. LoadConfig loads it through ConfigLoader, where a repeated Id
 * keeps the last row; OnAfterDeserialize rebuilds it from the serialized list, where a repeated Id
 * throws.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CookingLevelConfigs
{
    private Dictionary<int, CookingLevelConfig> _configs;

    [SerializeField]
    private List<CookingLevelConfig> _configList;

    public List<CookingLevelConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CookingLevelConfig>(path, "Id");
    }

    public CookingLevelConfig GetConfigById(int id)
    {
        CookingLevelConfig config;
        _configs.TryGetValue(id, out config);

        // A missing row gives null; a warning is logged only when Global.DEBUG is set.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingLevelConfig config for: " + id);
        }
        return config;
    }

    public CookingLevelConfig FindConfigById(int id)
    {
        CookingLevelConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Returns the live dictionary, so changes made by a caller show up in every later lookup and
    /// in OnBeforeSerialize.
    /// </summary>
    public Dictionary<int, CookingLevelConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingLevelConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
