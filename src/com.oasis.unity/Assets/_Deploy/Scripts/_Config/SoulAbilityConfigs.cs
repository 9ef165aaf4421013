/*
 * Indexes SoulAbilityConfig rows by their ID property, with LoadConfig naming "ID" as the key.
 * OnAfterDeserialize rebuilds the dictionary from the serialized list and OnBeforeSerialize copies
 * it back. One of the two filling paths must run before GetConfigById.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulAbilityConfigs
{
    private Dictionary<int, SoulAbilityConfig> _configs;

    [SerializeField]
    private List<SoulAbilityConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulAbilityConfig>(path, "ID");
    }

    public SoulAbilityConfig GetConfigById(int id)
    {
        SoulAbilityConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulAbilityConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulAbilityConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws ArgumentException if two rows share an ID.
            _configs.Add(_configList[i].ID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulAbilityConfig>();
        _configList.AddRange(_configs.Values);
    }
}
