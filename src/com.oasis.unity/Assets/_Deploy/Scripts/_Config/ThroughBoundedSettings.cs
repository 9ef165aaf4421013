using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ThroughBoundedSettings
{
    private Dictionary<int, ThroughBoundedSetting> _configs;

    [SerializeField]
    private List<ThroughBoundedSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ThroughBoundedSetting>(path, "ConfigId");
    }

    public ThroughBoundedSetting GetConfigById(int id)
    {
        ThroughBoundedSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find ThroughBoundedSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ThroughBoundedSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ThroughBoundedSetting>();
        _configList.AddRange(_configs.Values);
    }
}
