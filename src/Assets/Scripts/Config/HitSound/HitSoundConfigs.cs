/*
 * Keeps HitSoundConfig rows in a map keyed by Id. LoadConfig fills it from a path,
 * OnAfterDeserialize rebuilds it from the serialized list, and OnBeforeSerialize writes it back.
 * Both lookups return null for an unknown id and throw if neither fill has run.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class HitSoundConfigs
{
    private Dictionary<int, HitSoundConfig> _configs;

    [SerializeField]
    private List<HitSoundConfig> _configList;

    public List<HitSoundConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, HitSoundConfig>(path, "Id");
    }

    public HitSoundConfig GetConfigById(int id)
    {
        HitSoundConfig config;
        _configs.TryGetValue(id, out config);

        // Only debug builds warn about the miss; the null is returned either way.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find HitSoundConfig config for: " + id);
        }
        return config;
    }

    public HitSoundConfig FindConfigById(int id)
    {
        HitSoundConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, HitSoundConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, HitSoundConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // A duplicate Id throws from Dictionary.Add.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<HitSoundConfig>();
        _configList.AddRange(_configs.Values);
    }
}
