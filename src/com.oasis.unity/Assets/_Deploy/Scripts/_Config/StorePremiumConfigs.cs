/*
 * Indexes StorePremiumConfig rows by Id and answers premium queries by scanning all rows.
 * LoadConfig or OnAfterDeserialize must fill the dictionary first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StorePremiumConfigs
{
    private Dictionary<int, StorePremiumConfig> _configs;

    [SerializeField]
    private List<StorePremiumConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, StorePremiumConfig>(path, "Id");
    }

    public StorePremiumConfig GetConfigById(int id)
    {
        StorePremiumConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find StorePremiumConfig config for: " + id);
        }

        return cfg;
    }

    // 第times次购买的溢价倍率（万分比配置），没有配置时不溢价
    public float GetPremium(int premiumType, int times)
    {
        // Keeps the row of the given type with the largest Times that is not above times. When
        // rows share the same Times, the first one met is kept.
        StorePremiumConfig match = null;
        foreach (StorePremiumConfig cfg in _configs.Values)
        {
            if (cfg.PremiumType != premiumType || cfg.Times > times)
            {
                continue;
            }
            if (match == null || cfg.Times > match.Times)
            {
                match = cfg;
            }
        }
        // Example with rows of Times 1 and 3 and Premium 12000 and 15000: times 5 picks the Times
        // 3 row and returns 1.5, while times 0 matches nothing and returns 1.
        return match != null ? match.Premium * 0.0001f : 1f;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StorePremiumConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StorePremiumConfig>();
        _configList.AddRange(_configs.Values);
    }
}
