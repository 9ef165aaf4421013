/*
 * Indexes SpiritSkeletonSkillsConfig rows by Id and also exposes the serialized list. The
 * dictionary is filled by LoadConfig or by OnAfterDeserialize.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpiritSkeletonSkillsConfigs
{
    private Dictionary<int, SpiritSkeletonSkillsConfig> _configs;

    [SerializeField]
    private List<SpiritSkeletonSkillsConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SpiritSkeletonSkillsConfig>(path, "Id");
    }

    public SpiritSkeletonSkillsConfig GetConfigById(int id)
    {
        SpiritSkeletonSkillsConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SpiritSkeletonSkillsConfig config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// Returns the list itself, not a copy. LoadConfig fills only the dictionary, so after it runs
    /// this list matches the loaded rows only once OnBeforeSerialize has run.
    /// </summary>
    public List<SpiritSkeletonSkillsConfig> ConfigList { get { return _configList; } }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpiritSkeletonSkillsConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // A repeated Id throws here.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpiritSkeletonSkillsConfig>();
        _configList.AddRange(_configs.Values);
    }
}
