/*
 * Stores NPC configs by Id, filled either by LoadConfig from a path or by OnAfterDeserialize from
 * the serialized list. OnBeforeSerialize writes the dictionary's values back into that list. One
 * of the two fill steps must run before GetConfigById.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class NpcConfigs
{
    private Dictionary<int, NpcConfig> _configs;

    [SerializeField]
    private List<NpcConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, NpcConfig>(path, "Id");
    }

    public NpcConfig GetConfigById(int id)
    {
        NpcConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find NpcConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, NpcConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws on a duplicate Id, so the serialized list must hold unique Ids.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<NpcConfig>();
        _configList.AddRange(_configs.Values);
    }
}
