/*
 * Looks up TipsConfig rows by Id through a dictionary filled by LoadConfig, or by
 * OnAfterDeserialize from the serialized list. OnBeforeSerialize writes the dictionary back.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TipsConfigs
{
    private Dictionary<int, TipsConfig> _configs;

    [SerializeField]
    private List<TipsConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, TipsConfig>(path, "Id");
    }

    public TipsConfig GetConfigById(int id)
    {
        TipsConfig cfg = null;
        // This throws if neither filling method has run yet, because the dictionary is still null.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find TipsConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, TipsConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // A new list is built on each call.
        _configList = new List<TipsConfig>();
        _configList.AddRange(_configs.Values);
    }
}
