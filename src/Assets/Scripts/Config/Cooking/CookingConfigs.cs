/*
 * Indexes CookingConfig rows by Id. LoadConfig reads them from a table through ConfigLoader, while
 * OnAfterDeserialize and OnBeforeSerialize move them between the dictionary and the serialized
 * list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CookingConfigs
{
    private Dictionary<int, CookingConfig> _configs;

    [SerializeField]
    private List<CookingConfig> _configList;

    public List<CookingConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CookingConfig>(path, "Id");
    }

    public CookingConfig GetConfigById(int id)
    {
        CookingConfig config;
        _configs.TryGetValue(id, out config);

        // Null comes back for an unknown id; the warning is logged only when Global.DEBUG is true.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CookingConfig config for: " + id);
        }
        return config;
    }

    public CookingConfig FindConfigById(int id)
    {
        CookingConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CookingConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CookingConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // The rebuild uses Add, so a repeated Id in the serialized list throws.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CookingConfig>();
        _configList.AddRange(_configs.Values);
    }
}
