/*
 * Indexes SoulResonanceGroupConfig rows by Id. LoadConfig fills the dictionary, or
 * OnAfterDeserialize rebuilds it from the serialized list, and OnBeforeSerialize copies it back.
 * GetConfigById returns null for an unknown id and logs only when Global.DEBUG is set.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulResonanceGroupConfigs
{
    private Dictionary<int, SoulResonanceGroupConfig> _configs;

    [SerializeField]
    private List<SoulResonanceGroupConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulResonanceGroupConfig>(path, "Id");
    }

    public SoulResonanceGroupConfig GetConfigById(int id)
    {
        SoulResonanceGroupConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulResonanceGroupConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        // The new dictionary discards anything LoadConfig put there earlier.
        _configs = new Dictionary<int, SoulResonanceGroupConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulResonanceGroupConfig>();
        _configList.AddRange(_configs.Values);
    }
}
