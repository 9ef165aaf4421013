/*
 * Arena settings table keyed by ConfigId. LoadConfig fills the dictionary from a file by the
 * ConfigId column. OnAfterDeserialize rebuilds the dictionary from the serialized list, and
 * OnBeforeSerialize writes the dictionary's values back to the list. GetConfigById warns in debug
 * on a miss, while FindConfigById returns null quietly.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ArenaSettings
{
    private Dictionary<int, ArenaSetting> _configs;

    [SerializeField]
    private List<ArenaSetting> _configList;

    public List<ArenaSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ArenaSetting>(path, "ConfigId");
    }

    public ArenaSetting GetConfigById(int id)
    {
        ArenaSetting config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ArenaSetting config for: " + id);
        }
        return config;
    }

    public ArenaSetting FindConfigById(int id)
    {
        ArenaSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ArenaSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ArenaSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated ConfigId in the list makes Add throw, and the rebuild stops there.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ArenaSetting>();
        _configList.AddRange(_configs.Values);
    }
}
