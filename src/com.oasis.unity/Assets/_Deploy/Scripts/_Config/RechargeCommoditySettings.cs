/*
 * Maps CommodityTypeID to RechargeCommoditySetting, loading from the table column named
 * "CommodityTypeID" or rebuilding from _configList. The dictionary is null until LoadConfig or
 * OnAfterDeserialize runs, so lookups must come after one of them. OnBeforeSerialize writes the
 * dictionary values into a new list, and ConfigList returns that list afterwards.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RechargeCommoditySettings
{
    private Dictionary<int, RechargeCommoditySetting> _configs;

    [SerializeField]
    private List<RechargeCommoditySetting> _configList;

    public RechargeCommoditySettings()
    {
    }

    public void LoadConfig(string path)
    {
        // The key column here and the property read in OnAfterDeserialize both name
        // CommodityTypeID; renaming one means renaming both.
        _configs = ConfigLoader.Load<int, RechargeCommoditySetting>(path, "CommodityTypeID");
    }

    public RechargeCommoditySetting GetConfigById(int id)
    {
        RechargeCommoditySetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG)
        {
            if (cfg == null)
            {
                Debug.LogWarning("Failed to find RechargeCommoditySetting config for: " + id);
            }
        }

        return cfg;
    }

    public RechargeCommoditySetting FindConfigById(int id)
    {
        RechargeCommoditySetting cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public Dictionary<int, RechargeCommoditySetting> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, RechargeCommoditySetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].CommodityTypeID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<RechargeCommoditySetting>();
        _configList.AddRange(_configs.Values);
    }

    public List<RechargeCommoditySetting> ConfigList
    {
        get
        {
            return _configList;
        }
    }
}
