/*
 * Stores FAQTypeConfig rows and looks them up by Id through the _configs dictionary. _configList
 * is the serialized copy: OnAfterDeserialize turns it into the dictionary, and OnBeforeSerialize
 * turns the dictionary back into a new list. LoadConfig bypasses the list entirely.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class FAQTypeConfigs
{
    private Dictionary<int, FAQTypeConfig> _configs;

    [SerializeField]
    private List<FAQTypeConfig> _configList;

    public List<FAQTypeConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, FAQTypeConfig>(path, "Id");
    }

    public FAQTypeConfig GetConfigById(int id)
    {
        FAQTypeConfig config;
        // The key is an int, so TryGetValue never throws because of the key; it does throw if
        // _configs is still null.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find FAQTypeConfig config for: " + id);
        }
        return config;
    }

    public FAQTypeConfig FindConfigById(int id)
    {
        FAQTypeConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, FAQTypeConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, FAQTypeConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<FAQTypeConfig>();
        // Entries are added in the dictionary's enumeration order.
        _configList.AddRange(_configs.Values);
    }
}
