/*
 * Indexes SoulResonanceConfig rows by Id and also exposes the serialized list through ConfigList.
 * LoadConfig or OnAfterDeserialize fills the dictionary, and OnBeforeSerialize rebuilds the list
 * from it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulResonanceConfigs
{
    private Dictionary<int, SoulResonanceConfig> _configs;

    [SerializeField]
    private List<SoulResonanceConfig> _configList;

    /// <summary>
    /// Returns the list object itself, not a copy. After LoadConfig it still holds whatever was
    /// serialized until OnBeforeSerialize replaces it.
    /// </summary>
    public List<SoulResonanceConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulResonanceConfig>(path, "Id");
    }

    public SoulResonanceConfig GetConfigById(int id)
    {
        SoulResonanceConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulResonanceConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulResonanceConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulResonanceConfig>();
        _configList.AddRange(_configs.Values);
    }
}
