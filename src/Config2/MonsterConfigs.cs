/*
 * Indexes MonsterConfig rows by Id. It loads them from a path via ConfigLoader, or rebuilds the
 * dictionary from _configList after deserialization. OnBeforeSerialize copies the dictionary's
 * values back into that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MonsterConfigs
{
    private Dictionary<int, MonsterConfig> _configs;

    [SerializeField]
    private List<MonsterConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MonsterConfig>(path, "Id");
    }

    /// <summary>
    /// Returns null for an unknown id; PortraitController checks for that and then leaves the
    /// resource id at 0.
    /// </summary>
    public MonsterConfig GetConfigById(int id)
    {
        MonsterConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find MonsterConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MonsterConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MonsterConfig>();
        _configList.AddRange(_configs.Values);
    }
}
