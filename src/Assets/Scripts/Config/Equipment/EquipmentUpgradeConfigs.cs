/*
 * Holds EquipmentUpgradeConfig rows keyed by Id and adds GetUpgradeNeededMoney, which treats a
 * level number as a row Id. The dictionary comes from LoadConfig or OnAfterDeserialize and must
 * exist before any lookup. OnBeforeSerialize copies it back into the serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class EquipmentUpgradeConfigs
{
    private Dictionary<int, EquipmentUpgradeConfig> _configs;

    [SerializeField]
    private List<EquipmentUpgradeConfig> _configList;

    public List<EquipmentUpgradeConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, EquipmentUpgradeConfig>(path, "Id");
    }

    public EquipmentUpgradeConfig GetConfigById(int id)
    {
        EquipmentUpgradeConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find EquipmentUpgradeConfig config for: " + id);
        }
        return config;
    }

    public EquipmentUpgradeConfig FindConfigById(int id)
    {
        EquipmentUpgradeConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, EquipmentUpgradeConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    /// <summary>The money that upgrading from the given level costs, 0 when the level has no row.</summary>
    public int GetUpgradeNeededMoney(int level)
    {
        // Uses FindConfigById rather than GetConfigById, so a missing level logs no warning even
        // when Global.DEBUG is set.
        EquipmentUpgradeConfig config = FindConfigById(level);
        // A row with NeedMoney 0 also gives 0, so the result alone does not show whether the level
        // exists; for example, level 5 with no row returns 0.
        return config == null ? 0 : config.NeedMoney;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, EquipmentUpgradeConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<EquipmentUpgradeConfig>();
        _configList.AddRange(_configs.Values);
    }
}
