/*
 * Keeps SoulResonanceSetting rows keyed by ConfigId, in a Dictionary for lookup and a List for
 * Unity serialization. LoadConfig or OnAfterDeserialize fills the dictionary, and
 * OnBeforeSerialize refreshes the list from it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulResonanceSettings
{
    private Dictionary<int, SoulResonanceSetting> _configs;

    [SerializeField]
    private List<SoulResonanceSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulResonanceSetting>(path, "ConfigId");
    }

    public SoulResonanceSetting GetConfigById(int id)
    {
        SoulResonanceSetting cfg = null;
        // Returns null on a miss and logs a warning only when Global.DEBUG is set, so callers must
        // check for null either way.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulResonanceSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulResonanceSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulResonanceSetting>();
        _configList.AddRange(_configs.Values);
    }
}
