/*
 * Serves FriendshipLevelConfig rows by Id, each carrying a CharacterAttributes value. The _configs
 * dictionary answers every lookup; LoadConfig sets it, or OnAfterDeserialize rebuilds it from
 * _configList. OnBeforeSerialize copies its values into a new list, so ConfigList reflects a load
 * only after that call.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FriendshipLevelConfigs
{
    private Dictionary<int, FriendshipLevelConfig> _configs;

    [SerializeField]
    private List<FriendshipLevelConfig> _configList;

    public List<FriendshipLevelConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, FriendshipLevelConfig>(path, "Id");
    }

    public FriendshipLevelConfig GetConfigById(int id)
    {
        FriendshipLevelConfig config;
        // The result is the stored row object itself, so setting AttributeAdditive on it changes
        // that row for every later lookup.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find FriendshipLevelConfig config for: " + id);
        }
        return config;
    }

    public FriendshipLevelConfig FindConfigById(int id)
    {
        FriendshipLevelConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, FriendshipLevelConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, FriendshipLevelConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<FriendshipLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
