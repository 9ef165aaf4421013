/*
 * Keeps assist skill rows in a dictionary keyed by Id. LoadConfig fills it from a table through
 * ConfigLoader, OnAfterDeserialize rebuilds it from the serialized list, and OnBeforeSerialize
 * copies it back into that list. Until one of the two fill methods runs, the dictionary is null
 * and every lookup throws.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AssistSkillConfigs
{
    private Dictionary<int, AssistSkillConfig> _configs;

    [SerializeField]
    private List<AssistSkillConfig> _configList;

    public List<AssistSkillConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, AssistSkillConfig>(path, "Id");
    }

    public AssistSkillConfig GetConfigById(int id)
    {
        AssistSkillConfig config;
        _configs.TryGetValue(id, out config);

        // An unknown id gives null here, as in FindConfigById; only this method warns, and only
        // when Global.DEBUG is set.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find AssistSkillConfig config for: " + id);
        }
        return config;
    }

    public AssistSkillConfig FindConfigById(int id)
    {
        AssistSkillConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, AssistSkillConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AssistSkillConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws on a duplicate Id, whereas LoadConfig silently keeps the later row.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<AssistSkillConfig>();
        _configList.AddRange(_configs.Values);
    }
}
