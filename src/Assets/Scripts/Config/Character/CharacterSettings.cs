/*
 * Indexes CharacterSetting rows by ConfigId. LoadConfig reads them from a table through
 * ConfigLoader, OnAfterDeserialize rebuilds them from the serialized list, and OnBeforeSerialize
 * writes the dictionary back to that list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterSettings
{
    private Dictionary<int, CharacterSetting> _configs;

    [SerializeField]
    private List<CharacterSetting> _configList;

    public List<CharacterSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CharacterSetting>(path, "ConfigId");
    }

    public CharacterSetting GetConfigById(int id)
    {
        CharacterSetting config;
        _configs.TryGetValue(id, out config);

        // A miss returns null, and a warning is logged only when Global.DEBUG is set.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CharacterSetting config for: " + id);
        }
        return config;
    }

    public CharacterSetting FindConfigById(int id)
    {
        CharacterSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CharacterSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        // Replaces any dictionary that LoadConfig built, so the serialized list becomes the only
        // source.
        _configs = new Dictionary<int, CharacterSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CharacterSetting>();
        _configList.AddRange(_configs.Values);
    }
}
