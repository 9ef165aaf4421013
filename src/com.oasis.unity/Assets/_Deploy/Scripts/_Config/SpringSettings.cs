/*
 * Keeps SpringSetting rows keyed by ConfigId, either loaded by LoadConfig or rebuilt from the
 * serialized list. OnBeforeSerialize writes them back to that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpringSettings
{
    private Dictionary<int, SpringSetting> _configs;

    [SerializeField]
    private List<SpringSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SpringSetting>(path, "ConfigId");
    }

    public SpringSetting GetConfigById(int id)
    {
        SpringSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SpringSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpringSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Rows are keyed by ConfigId, the same name given to ConfigLoader.Load, and a
            // duplicate id throws.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // The order of the dictionary's values decides the list order.
        _configList = new List<SpringSetting>();
        _configList.AddRange(_configs.Values);
    }
}
