/*
 * Looks up SpringCombinationConfig rows by Id through a dictionary that LoadConfig fills from a
 * path or OnAfterDeserialize rebuilds from the serialized list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpringCombinationConfigs
{
    private Dictionary<int, SpringCombinationConfig> _configs;

    [SerializeField]
    private List<SpringCombinationConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SpringCombinationConfig>(path, "Id");
    }

    public SpringCombinationConfig GetConfigById(int id)
    {
        SpringCombinationConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SpringCombinationConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        // The dictionary is rebuilt from scratch, so the list alone decides its contents. An Id
        // that appears twice makes Add throw.
        _configs = new Dictionary<int, SpringCombinationConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // The list is written from the dictionary, so it holds whatever was loaded or rebuilt
        // last.
        _configList = new List<SpringCombinationConfig>();
        _configList.AddRange(_configs.Values);
    }
}
