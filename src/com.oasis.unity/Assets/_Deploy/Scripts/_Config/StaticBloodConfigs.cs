/*
 * Provides StaticBloodConfig rows by Id from a dictionary. LoadConfig fills it, or
 * OnAfterDeserialize fills it from the serialized list, which OnBeforeSerialize refreshes.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StaticBloodConfigs
{
    private Dictionary<int, StaticBloodConfig> _configs;

    [SerializeField]
    private List<StaticBloodConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, StaticBloodConfig>(path, "Id");
    }

    public StaticBloodConfig GetConfigById(int id)
    {
        StaticBloodConfig cfg = null;
        // Unknown ids return null. Check the result, because the warning below appears only when
        // Global.DEBUG is on.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find StaticBloodConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        // Replaces any earlier dictionary.
        _configs = new Dictionary<int, StaticBloodConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StaticBloodConfig>();
        _configList.AddRange(_configs.Values);
    }
}
