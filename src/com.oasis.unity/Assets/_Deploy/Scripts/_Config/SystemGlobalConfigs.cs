/*
 * Indexes SystemGlobalConfig rows by Id and offers a static shortcut from a BattleSystemType to
 * its row through the ConfigManager singleton. The dictionary is filled by LoadConfig or
 * OnAfterDeserialize.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SystemGlobalConfigs
{
    private Dictionary<int, SystemGlobalConfig> _configs;

    [SerializeField]
    private List<SystemGlobalConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SystemGlobalConfig>(path, "Id");
    }

    public SystemGlobalConfig GetConfigById(int id)
    {
        SystemGlobalConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SystemGlobalConfig config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// Because this is static, it reads the instance held by the ConfigManager singleton and uses
    /// the enum's integer value as the id. A value with no row gives null.
    /// </summary>
    public static SystemGlobalConfig GetSystemGlobalConfig(BattleSystemType systemType)
    {
        return Singleton<ConfigManager>.Instance.SystemGlobalConfig.GetConfigById((int)systemType);
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SystemGlobalConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SystemGlobalConfig>();
        _configList.AddRange(_configs.Values);
    }
}
