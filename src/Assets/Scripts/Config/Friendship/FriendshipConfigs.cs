/*
 * Id-indexed table of FriendshipConfig rows, kept as a serialized list plus a runtime dictionary.
 * Lookups and the Configs property use only the dictionary, so LoadConfig or OnAfterDeserialize
 * must fill it first. Only OnBeforeSerialize refreshes the list from it.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FriendshipConfigs
{
    private Dictionary<int, FriendshipConfig> _configs;

    [SerializeField]
    private List<FriendshipConfig> _configList;

    public List<FriendshipConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        // Rows are keyed by their Id column.
        _configs = ConfigLoader.Load<int, FriendshipConfig>(path, "Id");
    }

    public FriendshipConfig GetConfigById(int id)
    {
        FriendshipConfig config;
        // When nothing matches, config stays null, and callers must check for it. GetConfigById
        // also warns when Global.DEBUG is true.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find FriendshipConfig config for: " + id);
        }
        return config;
    }

    public FriendshipConfig FindConfigById(int id)
    {
        FriendshipConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, FriendshipConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, FriendshipConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<FriendshipConfig>();
        _configList.AddRange(_configs.Values);
    }
}
