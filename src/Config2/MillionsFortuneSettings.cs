/*
 * Holds MillionsFortuneSetting rows keyed by ConfigId. They come either from a file through
 * ConfigLoader or from the serialized _configList via OnAfterDeserialize. GetConfigById returns
 * null for an unknown id and warns only in debug builds.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class MillionsFortuneSettings
{
    private Dictionary<int, MillionsFortuneSetting> _configs;

    [SerializeField]
    private List<MillionsFortuneSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MillionsFortuneSetting>(path, "ConfigId");
    }

    public MillionsFortuneSetting GetConfigById(int id)
    {
        MillionsFortuneSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find MillionsFortuneSetting config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// Dictionary.Add throws if two rows share a ConfigId, so every ConfigId in _configList must be
    /// unique.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MillionsFortuneSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MillionsFortuneSetting>();
        _configList.AddRange(_configs.Values);
    }
}
