/*
 * Holds RankingSetting rows in an int-keyed dictionary. LoadConfig fills it from a table keyed on
 * its ConfigID column, or OnAfterDeserialize rebuilds it from the serialized list. Lookups need
 * one of those two to have run first, since the dictionary starts null. OnBeforeSerialize copies
 * the dictionary back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RankingSettings
{
    private Dictionary<int, RankingSetting> _configs;

    [SerializeField]
    private List<RankingSetting> _configList;

    public RankingSettings()
    {
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, RankingSetting>(path, "ConfigID");
    }

    public RankingSetting GetConfigById(int id)
    {
        RankingSetting cfg = null;
        // TryGetValue leaves cfg null on a miss, so a missing id returns null; the warning appears
        // only when Global.DEBUG is set.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG)
        {
            if (cfg == null)
            {
                Debug.LogWarning("Failed to find RankingSetting config for: " + id);
            }
        }

        return cfg;
    }

    public RankingSetting FindConfigById(int id)
    {
        RankingSetting cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public Dictionary<int, RankingSetting> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, RankingSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<RankingSetting>();
        _configList.AddRange(_configs.Values);
    }
}
