/*
 * Keeps SoulAbilitySetting rows keyed by ConfigId, in a Dictionary for lookup and a List for Unity
 * serialization. LoadConfig or OnAfterDeserialize must fill the dictionary first, because
 * GetConfigById calls TryGetValue on it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulAbilitySettings
{
    private Dictionary<int, SoulAbilitySetting> _configs;

    [SerializeField]
    private List<SoulAbilitySetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulAbilitySetting>(path, "ConfigId");
    }

    public SoulAbilitySetting GetConfigById(int id)
    {
        SoulAbilitySetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulAbilitySetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulAbilitySetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Builds a new list on each call, in the dictionary's enumeration order. Dictionary does
        // not promise that this order matches insertion order.
        _configList = new List<SoulAbilitySetting>();
        _configList.AddRange(_configs.Values);
    }
}
