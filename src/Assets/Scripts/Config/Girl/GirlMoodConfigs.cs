/*
 * Stores GirlMoodConfig rows by Id: a serialized list for Unity and a dictionary for lookups.
 * OnAfterDeserialize goes from list to dictionary, and OnBeforeSerialize goes from dictionary to
 * list. LoadConfig sets the dictionary directly from path; until it or OnAfterDeserialize runs,
 * _configs is null and every lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GirlMoodConfigs
{
    private Dictionary<int, GirlMoodConfig> _configs;

    [SerializeField]
    private List<GirlMoodConfig> _configList;

    public List<GirlMoodConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, GirlMoodConfig>(path, "Id");
    }

    public GirlMoodConfig GetConfigById(int id)
    {
        GirlMoodConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find GirlMoodConfig config for: " + id);
        }
        return config;
    }

    public GirlMoodConfig FindConfigById(int id)
    {
        GirlMoodConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, GirlMoodConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GirlMoodConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A second row with the same Id throws ArgumentException and stops the rebuild
            // partway.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GirlMoodConfig>();
        _configList.AddRange(_configs.Values);
    }
}
