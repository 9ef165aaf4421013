/*
 * Indexes SkillConfig rows by Id. LoadConfig fills the dictionary, or OnAfterDeserialize rebuilds
 * it from the serialized list, and OnBeforeSerialize copies it back. GetConfigById warns on a miss
 * when Global.DEBUG is set, while GetStage never warns.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SkillConfigs
{
    private Dictionary<int, SkillConfig> _configs;

    [SerializeField]
    private List<SkillConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SkillConfig>(path, "Id");
    }

    public SkillConfig GetConfigById(int id)
    {
        SkillConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SkillConfig config for: " + id);
        }

        return cfg;
    }

    public int GetStage(int id)
    {
        SkillConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        // A missing id gives 0 with no warning, so GetStage(99) for an absent 99 returns the same
        // 0 as a row whose Stage is 0.
        return cfg != null ? cfg.Stage : 0;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SkillConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SkillConfig>();
        _configList.AddRange(_configs.Values);
    }
}
