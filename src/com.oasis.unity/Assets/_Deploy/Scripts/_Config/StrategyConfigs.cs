/*
 * Keeps StrategyConfig rows in an Id-keyed dictionary, filled by LoadConfig or from the serialized
 * list in OnAfterDeserialize. OnBeforeSerialize mirrors the dictionary back to that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StrategyConfigs
{
    private Dictionary<int, StrategyConfig> _configs;

    [SerializeField]
    private List<StrategyConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, StrategyConfig>(path, "Id");
    }

    public StrategyConfig GetConfigById(int id)
    {
        StrategyConfig cfg = null;
        // A missing id returns null, and the warning is logged only when Global.DEBUG is true.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find StrategyConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        // A fresh dictionary is built, so earlier entries are lost.
        _configs = new Dictionary<int, StrategyConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StrategyConfig>();
        _configList.AddRange(_configs.Values);
    }
}
