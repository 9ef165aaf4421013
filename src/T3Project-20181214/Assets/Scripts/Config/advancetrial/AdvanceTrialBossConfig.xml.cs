using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AdvanceTrialBossConfigs
{
    private Dictionary<int, AdvanceTrialBossConfig> _configs;

    [SerializeField]
    private List<AdvanceTrialBossConfig> _configList;

    public List<AdvanceTrialBossConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, AdvanceTrialBossConfig>(path, "Id");
    }
    
    public AdvanceTrialBossConfig GetConfigById(int id)
    {
        AdvanceTrialBossConfig AdvanceTrialBossConfig;
        _configs.TryGetValue(id, out AdvanceTrialBossConfig);
    
        if (Global.DEBUG && AdvanceTrialBossConfig == null)
        {
            Debug.LogWarning("Failed to find AdvanceTrialBossConfig config for: " + id);
        }
        return AdvanceTrialBossConfig;
    }
    
    public AdvanceTrialBossConfig FindConfigById(int id)
    {
        AdvanceTrialBossConfig AdvanceTrialBossConfig;
        _configs.TryGetValue(id, out AdvanceTrialBossConfig);
        return AdvanceTrialBossConfig;
    }
    
    public Dictionary<int, AdvanceTrialBossConfig> Configs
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
        _configs = new Dictionary<int, AdvanceTrialBossConfig>();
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
        _configList = new List<AdvanceTrialBossConfig>();
        _configList.AddRange(_configs.Values);
    }
}
