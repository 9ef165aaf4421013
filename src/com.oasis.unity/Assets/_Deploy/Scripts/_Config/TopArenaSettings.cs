/*
 * Keeps TopArenaSetting rows keyed by ConfigId, both in a dictionary for lookup and in a
 * serialized list. OnAfterDeserialize and OnBeforeSerialize convert between the two.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TopArenaSettings
{
    private Dictionary<int, TopArenaSetting> _configs;

    [SerializeField]
    private List<TopArenaSetting> _configList;

    public void LoadConfig(string path)
    {
        // Uses the ConfigId name, the same key that the rebuild from the list uses.
        _configs = ConfigLoader.Load<int, TopArenaSetting>(path, "ConfigId");
    }

    public TopArenaSetting GetConfigById(int id)
    {
        TopArenaSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find TopArenaSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, TopArenaSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Adding the same ConfigId twice throws, so ids must be unique.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<TopArenaSetting>();
        _configList.AddRange(_configs.Values);
    }
}
