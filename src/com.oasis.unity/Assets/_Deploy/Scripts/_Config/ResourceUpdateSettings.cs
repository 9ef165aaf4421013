/*
 * Indexes ResourceUpdateSetting rows by ConfigID, built by LoadConfig from the "ConfigID" column
 * or by OnAfterDeserialize from the list that is actually serialized. Lookups throw while the
 * dictionary is still null, so one of those must run first. OnBeforeSerialize mirrors the
 * dictionary back into a fresh list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ResourceUpdateSettings
{
    private Dictionary<int, ResourceUpdateSetting> _configs;

    [SerializeField]
    private List<ResourceUpdateSetting> _configList;

    public ResourceUpdateSettings()
    {
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ResourceUpdateSetting>(path, "ConfigID");
    }

    public ResourceUpdateSetting GetConfigById(int id)
    {
        ResourceUpdateSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        // Tests for the miss before the DEBUG flag, the reverse order of the other collections
        // here; the result is the same: null is returned, with a warning only in debug builds.
        if (cfg == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to find ResourceUpdateSetting config for: " + id);
            }
        }

        return cfg;
    }

    public ResourceUpdateSetting FindConfigById(int id)
    {
        ResourceUpdateSetting cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public Dictionary<int, ResourceUpdateSetting> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ResourceUpdateSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ResourceUpdateSetting>();
        _configList.AddRange(_configs.Values);
    }
}
