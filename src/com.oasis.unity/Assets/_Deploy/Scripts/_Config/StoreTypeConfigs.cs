/*
 * Indexes StoreTypeConfig rows by Id and also searches in reverse, from a refresh item to a store
 * type id. Lookups need the dictionary filled by LoadConfig or OnAfterDeserialize.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class StoreTypeConfigs
{
    private Dictionary<int, StoreTypeConfig> _configs;

    [SerializeField]
    private List<StoreTypeConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, StoreTypeConfig>(path, "Id");
    }

    public StoreTypeConfig GetConfigById(int id)
    {
        StoreTypeConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find StoreTypeConfig config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// Scans every row and returns the Id of the first one whose RefreshItem equals itemId, or -1
    /// if none does. If several rows match, dictionary order decides which one is returned.
    /// </summary>
    public int GetShopTypeByRefreshItem(int itemId)
    {
        foreach (StoreTypeConfig cfg in _configs.Values)
        {
            if (cfg.RefreshItem == itemId)
            {
                return cfg.Id;
            }
        }
        return -1;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, StoreTypeConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<StoreTypeConfig>();
        _configList.AddRange(_configs.Values);
    }
}
