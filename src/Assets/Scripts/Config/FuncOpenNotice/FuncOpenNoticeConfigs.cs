/*
 * Id-keyed store of FuncOpenNoticeConfig rows. LoadConfig fills the _configs dictionary from path,
 * OnAfterDeserialize builds it from the serialized list, and OnBeforeSerialize rebuilds that list
 * from the dictionary. Both lookups read only the dictionary and fail with a
 * NullReferenceException if neither filling step has run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FuncOpenNoticeConfigs
{
    private Dictionary<int, FuncOpenNoticeConfig> _configs;

    [SerializeField]
    private List<FuncOpenNoticeConfig> _configList;

    public List<FuncOpenNoticeConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, FuncOpenNoticeConfig>(path, "Id");
    }

    public FuncOpenNoticeConfig GetConfigById(int id)
    {
        FuncOpenNoticeConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find FuncOpenNoticeConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Silent form of GetConfigById: it returns the same null on a miss but never logs.
    /// </summary>
    public FuncOpenNoticeConfig FindConfigById(int id)
    {
        FuncOpenNoticeConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, FuncOpenNoticeConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, FuncOpenNoticeConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // If _configList is null, the Count check throws before any row is added.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<FuncOpenNoticeConfig>();
        _configList.AddRange(_configs.Values);
    }
}
