/*
 * Privilege-type configs keyed by Id, held as a dictionary for lookups and mirrored to a
 * serialized list. OnAfterDeserialize rebuilds the dictionary from the list, and OnBeforeSerialize
 * rebuilds the list from the dictionary. Either LoadConfig or OnAfterDeserialize must run before a
 * lookup.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PrivilegeTypeConfigs
{
    private Dictionary<int, PrivilegeTypeConfig> _configs;

    [SerializeField]
    private List<PrivilegeTypeConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, PrivilegeTypeConfig>(path, "Id");
    }

    public PrivilegeTypeConfig GetConfigById(int id)
    {
        PrivilegeTypeConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find PrivilegeTypeConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, PrivilegeTypeConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws on a repeated Id, so the list must hold unique Ids.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<PrivilegeTypeConfig>();
        _configList.AddRange(_configs.Values);
    }
}
