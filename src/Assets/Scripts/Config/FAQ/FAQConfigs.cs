/*
 * Lookup table of FAQConfig rows by Id. LoadConfig fills the dictionary, or OnAfterDeserialize
 * rebuilds it from _configList, and OnBeforeSerialize copies it back into a new list.
 * GetConfigById and FindConfigById differ only in the warning on a miss when Global.DEBUG is true.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FAQConfigs
{
    private Dictionary<int, FAQConfig> _configs;

    [SerializeField]
    private List<FAQConfig> _configList;

    public List<FAQConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, FAQConfig>(path, "Id");
    }

    public FAQConfig GetConfigById(int id)
    {
        FAQConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find FAQConfig config for: " + id);
        }
        return config;
    }

    public FAQConfig FindConfigById(int id)
    {
        FAQConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, FAQConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, FAQConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add rejects a repeated Id with an ArgumentException, which leaves the
            // dictionary holding only the rows before it.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<FAQConfig>();
        _configList.AddRange(_configs.Values);
    }
}
