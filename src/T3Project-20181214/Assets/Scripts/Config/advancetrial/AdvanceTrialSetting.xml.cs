using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AdvanceTrialSettings
{
    private Dictionary<int, AdvanceTrialSetting> _configs;

    [SerializeField]
    private List<AdvanceTrialSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, AdvanceTrialSetting>(path, "ConfigId");
    }
    
    public AdvanceTrialSetting GetConfigById(int id)
    {
        AdvanceTrialSetting AdvanceTrialSetting;
        _configs.TryGetValue(id, out AdvanceTrialSetting);
    
        if (Global.DEBUG && AdvanceTrialSetting == null)
        {
            Debug.LogWarning("Failed to find AdvanceTrialSetting config for: " + id);
        }
        return AdvanceTrialSetting;
    }
    
    public AdvanceTrialSetting FindConfigById(int id)
    {
        AdvanceTrialSetting AdvanceTrialSetting;
        _configs.TryGetValue(id, out AdvanceTrialSetting);
        return AdvanceTrialSetting;
    }
    
    public Dictionary<int, AdvanceTrialSetting> Configs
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
        _configs = new Dictionary<int, AdvanceTrialSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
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
        _configList = new List<AdvanceTrialSetting>();
        _configList.AddRange(_configs.Values);
    }
}
