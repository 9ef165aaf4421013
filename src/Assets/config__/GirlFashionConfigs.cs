/*
 * Keeps the fashion item configs in a dictionary keyed by item id for lookup. LoadConfig fills the
 * dictionary from a config path, or OnAfterDeserialize fills it from the serialized list.
 * OnBeforeSerialize copies its values back into that list. One of the two fills must run before
 * any lookup, because TryGetValue on a null dictionary throws.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class GirlFashionConfigs
{
    private Dictionary<int, GirlFashionConfig> _configs;

    [SerializeField]
    private List<GirlFashionConfig> _configList;

    public List<GirlFashionConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, GirlFashionConfig>(path, "ItemID");
    }

    public GirlFashionConfig GetConfigById(int id)
    {
        GirlFashionConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find GirlFashionConfig config for: " + id);
        }
        return config;
    }

    public GirlFashionConfig FindConfigById(int id)
    {
        GirlFashionConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, GirlFashionConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GirlFashionConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws if two list entries share an ItemID.
            _configs.Add(_configList[i].ItemID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GirlFashionConfig>();
        _configList.AddRange(_configs.Values);
    }
}
