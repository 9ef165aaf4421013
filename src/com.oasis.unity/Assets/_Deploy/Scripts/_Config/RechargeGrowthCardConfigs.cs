/*
 * Keeps RechargeGrowthCardConfig entries in a dictionary keyed by their CommodityID. LoadConfig
 * fills it from the table's "CommodityID" column, or OnAfterDeserialize fills it from the
 * serialized list. Unlike the dictionary, the list is a serialized field, and OnBeforeSerialize
 * refreshes it from the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RechargeGrowthCardConfigs
{
    private Dictionary<int, RechargeGrowthCardConfig> _configs;

    [SerializeField]
    private List<RechargeGrowthCardConfig> _configList;

    public RechargeGrowthCardConfigs()
    {
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, RechargeGrowthCardConfig>(path, "CommodityID");
    }

    public RechargeGrowthCardConfig GetConfigById(int id)
    {
        RechargeGrowthCardConfig cfg = null;
        // A miss leaves cfg null and returns it; FindConfigById does the same lookup without the
        // Global.DEBUG warning.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG)
        {
            if (cfg == null)
            {
                Debug.LogWarning("Failed to find RechargeGrowthCardConfig config for: " + id);
            }
        }

        return cfg;
    }

    public RechargeGrowthCardConfig FindConfigById(int id)
    {
        RechargeGrowthCardConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public Dictionary<int, RechargeGrowthCardConfig> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, RechargeGrowthCardConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Duplicate CommodityID values in the list make Add throw.
            _configs.Add(_configList[i].CommodityID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<RechargeGrowthCardConfig>();
        _configList.AddRange(_configs.Values);
    }
}
