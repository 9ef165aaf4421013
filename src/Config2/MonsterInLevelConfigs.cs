/*
 * Keeps MonsterInLevelConfig rows in a dictionary keyed by Id. LoadConfig fills it from a file, or
 * OnAfterDeserialize fills it from the serialized list. OnBeforeSerialize writes the values back
 * to that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MonsterInLevelConfigs
{
    private Dictionary<int, MonsterInLevelConfig> _configs;

    [SerializeField]
    private List<MonsterInLevelConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MonsterInLevelConfig>(path, "Id");
    }

    public MonsterInLevelConfig GetConfigById(int id)
    {
        MonsterInLevelConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find MonsterInLevelConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MonsterInLevelConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws on a duplicate Id, so every row id in _configList must be unique.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MonsterInLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
