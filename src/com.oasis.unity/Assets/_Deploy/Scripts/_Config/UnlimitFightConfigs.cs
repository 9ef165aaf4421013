/*
 * Indexes UnlimitFightConfig rows by their Id. LoadConfig builds the dictionary straight from a
 * file, and the two hooks copy between the dictionary and the serialized list. ConfigList
 * therefore holds rows only after OnBeforeSerialize or a deserialization has filled it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class UnlimitFightConfigs
{
    private Dictionary<int, UnlimitFightConfig> _configs;

    [SerializeField]
    private List<UnlimitFightConfig> _configList;

    public List<UnlimitFightConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, UnlimitFightConfig>(path, "Id");
    }

    public UnlimitFightConfig GetConfigById(int id)
    {
        UnlimitFightConfig cfg = null;
        // A missing id gives null. The dictionary must first be set by LoadConfig or
        // OnAfterDeserialize, or this line throws on null.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find UnlimitFightConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, UnlimitFightConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<UnlimitFightConfig>();
        _configList.AddRange(_configs.Values);
    }
}
