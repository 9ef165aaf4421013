/*
 * The same two-form store as the other tables, but for ExceedGrowthSetting rows keyed by ConfigId
 * rather than Id. Lookups read the _configs dictionary, which is null until LoadConfig or
 * OnAfterDeserialize fills it. Only OnBeforeSerialize rebuilds the serialized _configList from the
 * dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExceedGrowthSettings
{
    private Dictionary<int, ExceedGrowthSetting> _configs;

    [SerializeField]
    private List<ExceedGrowthSetting> _configList;

    public List<ExceedGrowthSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        // LoadConfig replaces the dictionary but leaves _configList as it was, so ConfigList can
        // disagree with Configs until OnBeforeSerialize runs.
        _configs = ConfigLoader.Load<int, ExceedGrowthSetting>(path, "ConfigId");
    }

    public ExceedGrowthSetting GetConfigById(int id)
    {
        ExceedGrowthSetting config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ExceedGrowthSetting config for: " + id);
        }
        return config;
    }

    public ExceedGrowthSetting FindConfigById(int id)
    {
        ExceedGrowthSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ExceedGrowthSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExceedGrowthSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws ArgumentException if two list entries share a ConfigId.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExceedGrowthSetting>();
        _configList.AddRange(_configs.Values);
    }
}
