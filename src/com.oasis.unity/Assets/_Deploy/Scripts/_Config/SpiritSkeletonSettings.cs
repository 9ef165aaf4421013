/*
 * Serves SpiritSkeletonSetting rows by ConfigId from a dictionary that LoadConfig fills from a
 * path or OnAfterDeserialize rebuilds from the serialized list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpiritSkeletonSettings
{
    private Dictionary<int, SpiritSkeletonSetting> _configs;

    [SerializeField]
    private List<SpiritSkeletonSetting> _configList;

    public void LoadConfig(string path)
    {
        // Passes the ConfigId name, the same key OnAfterDeserialize uses, so both ways of filling
        // the lookup agree.
        _configs = ConfigLoader.Load<int, SpiritSkeletonSetting>(path, "ConfigId");
    }

    public SpiritSkeletonSetting GetConfigById(int id)
    {
        SpiritSkeletonSetting cfg = null;
        // On a miss cfg stays null, and callers get that null back.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SpiritSkeletonSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpiritSkeletonSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpiritSkeletonSetting>();
        _configList.AddRange(_configs.Values);
    }
}
