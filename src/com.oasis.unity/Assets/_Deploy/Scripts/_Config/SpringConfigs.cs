/*
 * Gives Id-keyed access to SpringConfig rows and keeps it in step with a serialized list.
 * OnAfterDeserialize builds the dictionary from the list, and OnBeforeSerialize builds the list
 * from the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpringConfigs
{
    /// <summary>
    /// LoadConfig or OnAfterDeserialize must fill this before any lookup, because GetConfigById
    /// reads it directly.
    /// </summary>
    private Dictionary<int, SpringConfig> _configs;

    [SerializeField]
    private List<SpringConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SpringConfig>(path, "Id");
    }

    public SpringConfig GetConfigById(int id)
    {
        SpringConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SpringConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpringConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpringConfig>();
        _configList.AddRange(_configs.Values);
    }
}
