/*
 * Indexes EquipmentRankupConfig rows by their Id. LoadConfig builds the dictionary from a path and
 * OnAfterDeserialize builds it from the serialized list, and OnBeforeSerialize writes it back to
 * that list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentRankupConfigs
{
    private Dictionary<int, EquipmentRankupConfig> _configs;

    [SerializeField]
    private List<EquipmentRankupConfig> _configList;

    public List<EquipmentRankupConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, EquipmentRankupConfig>(path, "Id");
    }

    /// <summary>
    /// Gives null when the id is absent and, when Global.DEBUG is set, logs the id to help track
    /// missing rows.
    /// </summary>
    public EquipmentRankupConfig GetConfigById(int id)
    {
        EquipmentRankupConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find EquipmentRankupConfig config for: " + id);
        }
        return config;
    }

    public EquipmentRankupConfig FindConfigById(int id)
    {
        EquipmentRankupConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Hands out the dictionary itself, so adding or removing entries through it changes later
    /// lookups and the next OnBeforeSerialize list.
    /// </summary>
    public Dictionary<int, EquipmentRankupConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, EquipmentRankupConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<EquipmentRankupConfig>();
        _configList.AddRange(_configs.Values);
    }
}
