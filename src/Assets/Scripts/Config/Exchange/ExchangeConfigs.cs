/*
 * Id-keyed store of ExchangeConfig rows. The _configs dictionary serves GetConfigById,
 * FindConfigById and Configs. LoadConfig builds it from path, or OnAfterDeserialize builds it from
 * the serialized _configList, and OnBeforeSerialize copies it back into the list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExchangeConfigs
{
    private Dictionary<int, ExchangeConfig> _configs;

    [SerializeField]
    private List<ExchangeConfig> _configList;

    public List<ExchangeConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ExchangeConfig>(path, "Id");
    }

    public ExchangeConfig GetConfigById(int id)
    {
        ExchangeConfig config;
        // For example, GetConfigById(5) with no row 5 returns null and, when Global.DEBUG is set,
        // logs the warning ending in 5.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ExchangeConfig config for: " + id);
        }
        return config;
    }

    public ExchangeConfig FindConfigById(int id)
    {
        ExchangeConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ExchangeConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExchangeConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Starts a fresh list each time, so repeated calls do not append duplicates.
        _configList = new List<ExchangeConfig>();
        _configList.AddRange(_configs.Values);
    }
}
