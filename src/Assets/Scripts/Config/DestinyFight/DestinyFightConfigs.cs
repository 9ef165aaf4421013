/*
 * Looks up DestinyFightConfig rows by Id in a dictionary that LoadConfig or OnAfterDeserialize
 * must fill first. OnBeforeSerialize copies the dictionary back into the serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class DestinyFightConfigs
{
    private Dictionary<int, DestinyFightConfig> _configs;

    [SerializeField]
    private List<DestinyFightConfig> _configList;

    public List<DestinyFightConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, DestinyFightConfig>(path, "Id");
    }

    /// <summary>
    /// Returns null for a missing id, the same as FindConfigById, but also logs a warning when
    /// Global.DEBUG is set; FindConfigById suits lookups where a miss is expected.
    /// </summary>
    public DestinyFightConfig GetConfigById(int id)
    {
        DestinyFightConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find DestinyFightConfig config for: " + id);
        }
        return config;
    }

    public DestinyFightConfig FindConfigById(int id)
    {
        DestinyFightConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, DestinyFightConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, DestinyFightConfig>();
        // Entries are added in list order, so the first duplicate Id throws and leaves the
        // dictionary partly filled.
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<DestinyFightConfig>();
        _configList.AddRange(_configs.Values);
    }
}
