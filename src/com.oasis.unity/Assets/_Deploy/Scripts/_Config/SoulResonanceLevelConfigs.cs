/*
 * Indexes SoulResonanceLevelConfig rows by Id, reading the key from each row's Id property.
 * LoadConfig and OnAfterDeserialize are the two ways to fill the dictionary, and one of them must
 * run before GetConfigById. OnBeforeSerialize copies the dictionary back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulResonanceLevelConfigs
{
    private Dictionary<int, SoulResonanceLevelConfig> _configs;

    [SerializeField]
    private List<SoulResonanceLevelConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulResonanceLevelConfig>(path, "Id");
    }

    public SoulResonanceLevelConfig GetConfigById(int id)
    {
        SoulResonanceLevelConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulResonanceLevelConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulResonanceLevelConfig>();

        // A null _configList throws here, and a duplicate Id makes Add throw ArgumentException.
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulResonanceLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
