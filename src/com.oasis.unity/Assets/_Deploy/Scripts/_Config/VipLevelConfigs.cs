/*
 * Indexes VipLevelConfig rows by Id, either loaded from a file through ConfigLoader or rebuilt
 * from the serialized list in OnAfterDeserialize. OnBeforeSerialize copies the dictionary back
 * into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VipLevelConfigs
{
    private Dictionary<int, VipLevelConfig> _configs;

    [SerializeField]
    private List<VipLevelConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, VipLevelConfig>(path, "Id");
    }

    public VipLevelConfig GetConfigById(int id)
    {
        VipLevelConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find VipLevelConfig config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// LoadConfig does not touch the list, so after LoadConfig alone this stays as last serialized
    /// until OnBeforeSerialize runs.
    /// </summary>
    public List<VipLevelConfig> ConfigList { get { return _configList; } }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, VipLevelConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<VipLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
