using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AdvanceTrialLevelConfigs
{
    private Dictionary<int, AdvanceTrialLevelConfig> _configs;

    [SerializeField]
    private List<AdvanceTrialLevelConfig> _configList;

    public List<AdvanceTrialLevelConfig> ConfigList { get { return _configList; } }

    public AdvanceTrialLevelConfig GetConfig(int id)
    {
        int levelId = ((id - 1) / 10) * 10 + 1;
        return GetConfigById(levelId);
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, AdvanceTrialLevelConfig>(path, "Id");
    }
    
    public AdvanceTrialLevelConfig GetConfigById(int id)
    {
        AdvanceTrialLevelConfig AdvanceTrialLevelConfig;
        _configs.TryGetValue(id, out AdvanceTrialLevelConfig);
    
        if (Global.DEBUG && AdvanceTrialLevelConfig == null)
        {
            Debug.LogWarning("Failed to find AdvanceTrialLevelConfig config for: " + id);
        }
        return AdvanceTrialLevelConfig;
    }
    
    public AdvanceTrialLevelConfig FindConfigById(int id)
    {
        AdvanceTrialLevelConfig AdvanceTrialLevelConfig;
        _configs.TryGetValue(id, out AdvanceTrialLevelConfig);
        return AdvanceTrialLevelConfig;
    }
    
    public Dictionary<int, AdvanceTrialLevelConfig> Configs
    {
        get
        {
            return _configs;
        }
    }
    
    /// <summary>
    /// This function is called after the object is
    /// de-serialized. This function is useful to
    /// initialized some data based on the de-serialized
    /// values.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AdvanceTrialLevelConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }
    
    /// <summary>
    /// This function is called before the object
    /// is serialized. This function is useful to prepare
    /// the data that needs serialization when the serializer
    /// will call the OnAfterDeserialize() function.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<AdvanceTrialLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
