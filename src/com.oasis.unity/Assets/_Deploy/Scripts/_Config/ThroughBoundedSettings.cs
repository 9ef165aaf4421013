/*
 * Keeps EscortBoundedSetting rows keyed by ConfigId, either loaded by LoadConfig or rebuilt from
 * the serialized list. OnBeforeSerialize copies them back to the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ThroughBoundedSettings
{
    private Dictionary<int, EscortBoundedSetting> _configs;

    [SerializeField]
    private List<EscortBoundedSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, EscortBoundedSetting>(path, "ConfigId");
    }

    public EscortBoundedSetting GetConfigById(int id)
    {
        EscortBoundedSetting cfg = null;
        // Returns null for an unknown id. The debug warning names EscortBoundedSetting, the stored
        // row type.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find EscortBoundedSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, EscortBoundedSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated ConfigId makes Add throw.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<EscortBoundedSetting>();
        _configList.AddRange(_configs.Values);
    }
}
