/*
 * Indexes ButterflySetting rows by ConfigId rather than Id, loaded from a table through
 * ConfigLoader or rebuilt from the serialized list. The list and the dictionary stay in step only
 * through explicit calls to OnAfterDeserialize and OnBeforeSerialize.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ButterflySettings
{
    private Dictionary<int, ButterflySetting> _configs;

    [SerializeField]
    private List<ButterflySetting> _configList;

    public List<ButterflySetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ButterflySetting>(path, "ConfigId");
    }

    public ButterflySetting GetConfigById(int id)
    {
        ButterflySetting config;
        _configs.TryGetValue(id, out config);

        // A missing id returns null; the warning appears only when Global.DEBUG is set.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ButterflySetting config for: " + id);
        }
        return config;
    }

    public ButterflySetting FindConfigById(int id)
    {
        ButterflySetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ButterflySetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ButterflySetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated ConfigId in the list makes Add throw and leaves the dictionary partly
            // filled.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ButterflySetting>();
        _configList.AddRange(_configs.Values);
    }
}
