/*
 * Indexes SoulTrialConfig rows by Id and adds two ordered views. GetSoulTrialList returns every
 * row sorted by Id, and GetFinalSoulTrialConfig returns the row with the highest Id. Both read the
 * dictionary, so LoadConfig or OnAfterDeserialize must have run first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulTrialConfigs
{
    private Dictionary<int, SoulTrialConfig> _configs;

    [SerializeField]
    private List<SoulTrialConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulTrialConfig>(path, "Id");
    }

    public SoulTrialConfig GetConfigById(int id)
    {
        SoulTrialConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulTrialConfig config for: " + id);
        }

        return cfg;
    }

    public List<SoulTrialConfig> GetSoulTrialList()
    {
        // Builds a new list, so sorting or editing it leaves the dictionary unchanged. Ids {3,1,2}
        // come out as 1, 2, 3.
        List<SoulTrialConfig> list = new List<SoulTrialConfig>(_configs.Values);
        list.Sort((a, b) => a.Id.CompareTo(b.Id));
        return list;
    }

    public SoulTrialConfig GetFinalSoulTrialConfig()
    {
        SoulTrialConfig finalConfig = null;
        foreach (SoulTrialConfig cfg in _configs.Values)
        {
            // Keeps the highest Id seen so far. Ids {3,1,2} give the row with 3, and an empty
            // table returns null.
            if (finalConfig == null || cfg.Id > finalConfig.Id)
            {
                finalConfig = cfg;
            }
        }
        return finalConfig;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulTrialConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulTrialConfig>();
        _configList.AddRange(_configs.Values);
    }
}
