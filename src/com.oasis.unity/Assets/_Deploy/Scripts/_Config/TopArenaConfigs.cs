/*
 * Serves TopArenaConfig rows by Id from a dictionary that LoadConfig fills from a path or
 * OnAfterDeserialize rebuilds from the serialized list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TopArenaConfigs
{
    private Dictionary<int, TopArenaConfig> _configs;

    [SerializeField]
    private List<TopArenaConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, TopArenaConfig>(path, "Id");
    }

    public TopArenaConfig GetConfigById(int id)
    {
        TopArenaConfig cfg = null;
        // An unknown id returns null, and this is logged only when Global.DEBUG is set.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find TopArenaConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, TopArenaConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<TopArenaConfig>();
        // List order follows the dictionary's enumeration order.
        _configList.AddRange(_configs.Values);
    }
}
