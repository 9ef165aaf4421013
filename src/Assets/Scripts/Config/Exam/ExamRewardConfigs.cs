/*
 * Indexes ExamRewardConfig rows by their ID property. LoadConfig or OnAfterDeserialize must build
 * the dictionary before any lookup, and OnBeforeSerialize rebuilds the serialized list from it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExamRewardConfigs
{
    private Dictionary<int, ExamRewardConfig> _configs;

    [SerializeField]
    private List<ExamRewardConfig> _configList;

    public List<ExamRewardConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        // Passes "ID" in capitals, unlike the "Id" key of most other tables here, to match this
        // row type's ID property.
        _configs = ConfigLoader.Load<int, ExamRewardConfig>(path, "ID");
    }

    public ExamRewardConfig GetConfigById(int id)
    {
        ExamRewardConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ExamRewardConfig config for: " + id);
        }
        return config;
    }

    public ExamRewardConfig FindConfigById(int id)
    {
        ExamRewardConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ExamRewardConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExamRewardConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Also keys on ID; rows sharing an ID make Add throw partway through, leaving only the
            // earlier rows in the dictionary.
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExamRewardConfig>();
        _configList.AddRange(_configs.Values);
    }
}
