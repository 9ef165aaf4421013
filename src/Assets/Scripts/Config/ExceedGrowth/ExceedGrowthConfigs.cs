/*
 * Keeps ExceedGrowthConfig rows in two forms: the serialized _configList and the Id-keyed _configs
 * dictionary that every lookup reads. LoadConfig fills the dictionary through ConfigLoader,
 * OnAfterDeserialize rebuilds it from the list, and OnBeforeSerialize writes it back into the
 * list. One of the first two must run before any lookup, because _configs starts out null.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExceedGrowthConfigs
{
    private Dictionary<int, ExceedGrowthConfig> _configs;

    [SerializeField]
    private List<ExceedGrowthConfig> _configList;

    public List<ExceedGrowthConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ExceedGrowthConfig>(path, "Id");
    }

    public ExceedGrowthConfig GetConfigById(int id)
    {
        ExceedGrowthConfig config;
        // A missing id leaves config null, and the warning below fires only when Global.DEBUG is
        // true. FindConfigById does the same lookup without the warning.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ExceedGrowthConfig config for: " + id);
        }
        return config;
    }

    public ExceedGrowthConfig FindConfigById(int id)
    {
        ExceedGrowthConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ExceedGrowthConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExceedGrowthConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExceedGrowthConfig>();
        _configList.AddRange(_configs.Values);
    }
}
