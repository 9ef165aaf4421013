/*
 * Holds SpringCharacterConfig rows in a serialized list and in an Id-keyed dictionary. LoadConfig
 * or OnAfterDeserialize fills the dictionary, and OnBeforeSerialize mirrors it back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpringCharacterConfigs
{
    private Dictionary<int, SpringCharacterConfig> _configs;

    [SerializeField]
    private List<SpringCharacterConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SpringCharacterConfig>(path, "Id");
    }

    public SpringCharacterConfig GetConfigById(int id)
    {
        SpringCharacterConfig cfg = null;
        // TryGetValue leaves cfg null on a miss. Without Global.DEBUG that null is returned with
        // no log.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SpringCharacterConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpringCharacterConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpringCharacterConfig>();
        _configList.AddRange(_configs.Values);
    }
}
