/*
 * Player-level configs keyed by Id, loaded from a path or rebuilt from the serialized list. The
 * dictionary must exist before GetConfigById runs. OnBeforeSerialize replaces the list with the
 * dictionary's current values.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class PlayerLevelConfigs
{
    private Dictionary<int, PlayerLevelConfig> _configs;

    [SerializeField]
    private List<PlayerLevelConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, PlayerLevelConfig>(path, "Id");
    }

    public PlayerLevelConfig GetConfigById(int id)
    {
        PlayerLevelConfig cfg = null;
        // A missing level returns null and is logged as a warning only when Global.DEBUG is set,
        // so callers must check for null.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find PlayerLevelConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, PlayerLevelConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<PlayerLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
