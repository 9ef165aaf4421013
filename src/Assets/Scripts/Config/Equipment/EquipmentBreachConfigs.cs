/*
 * Maps EquipmentBreachConfig rows by Id. LoadConfig or OnAfterDeserialize must run before
 * GetConfigById or FindConfigById, since both read the dictionary without a null check.
 * OnBeforeSerialize flattens the dictionary into a new list for Unity to store.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentBreachConfigs
{
    private Dictionary<int, EquipmentBreachConfig> _configs;

    [SerializeField]
    private List<EquipmentBreachConfig> _configList;

    public List<EquipmentBreachConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        // Replaces only the dictionary; ConfigList matches the loaded rows only after a later
        // OnBeforeSerialize.
        _configs = ConfigLoader.Load<int, EquipmentBreachConfig>(path, "Id");
    }

    public EquipmentBreachConfig GetConfigById(int id)
    {
        EquipmentBreachConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find EquipmentBreachConfig config for: " + id);
        }
        return config;
    }

    public EquipmentBreachConfig FindConfigById(int id)
    {
        EquipmentBreachConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, EquipmentBreachConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, EquipmentBreachConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // Each row is keyed by its own Id, and two rows sharing an Id throw ArgumentException
            // here.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<EquipmentBreachConfig>();
        _configList.AddRange(_configs.Values);
    }
}
