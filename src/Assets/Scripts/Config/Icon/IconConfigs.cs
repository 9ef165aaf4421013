/*
 * Loads IconConfig rows keyed by Id and resolves icons. GetIconId picks the row whose Id equals an
 * IconSystemId cast to int, then scans that row's IdPair list for the requested id. The map comes
 * from LoadConfig or OnAfterDeserialize and must exist before any lookup.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class IconConfigs
{
    private Dictionary<int, IconConfig> _configs;

    [SerializeField]
    private List<IconConfig> _configList;

    public List<IconConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, IconConfig>(path, "Id");
    }

    public IconConfig GetConfigById(int id)
    {
        IconConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find IconConfig config for: " + id);
        }
        return config;
    }

    public IconConfig FindConfigById(int id)
    {
        IconConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, IconConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    /// <summary>The icon that the row of a system (its id is the IconSystemId) pairs with an id, 0 when none.</summary>
    public int GetIconId(IconSystemId systemId, int id)
    {
        // Uses the quiet lookup, so a system with no row returns 0 without a debug warning.
        IconConfig config = FindConfigById((int)systemId);
        if (config == null || config.IdList == null)
        {
            return 0;
        }
        // Linear scan where the first pair with a matching id wins; for example, pairs (5,101) and
        // (5,102) give 101 for id 5.
        for (int i = 0; i < config.IdList.Length; i++)
        {
            if (config.IdList[i].id == id)
            {
                return config.IdList[i].value;
            }
        }
        // No pair matched, so the result is 0, the same as when the row or its list is missing.
        return 0;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, IconConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Duplicate Ids throw from Dictionary.Add.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<IconConfig>();
        _configList.AddRange(_configs.Values);
    }
}
