/*
 * Holds ExchangeSetting rows keyed by ConfigId, with a dictionary for lookups and a list for Unity
 * serialization. LoadConfig or OnAfterDeserialize has to fill the dictionary before GetConfigById,
 * FindConfigById or OnBeforeSerialize is called; otherwise those calls dereference a null
 * _configs.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExchangeSettings
{
    private Dictionary<int, ExchangeSetting> _configs;

    [SerializeField]
    private List<ExchangeSetting> _configList;

    public List<ExchangeSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ExchangeSetting>(path, "ConfigId");
    }

    public ExchangeSetting GetConfigById(int id)
    {
        ExchangeSetting config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ExchangeSetting config for: " + id);
        }
        return config;
    }

    public ExchangeSetting FindConfigById(int id)
    {
        ExchangeSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Returns the live dictionary, not a copy, so adding or removing entries through it changes
    /// what the lookups return.
    /// </summary>
    public Dictionary<int, ExchangeSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExchangeSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Throws ArgumentException on the second row that repeats a ConfigId.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExchangeSetting>();
        _configList.AddRange(_configs.Values);
    }
}
