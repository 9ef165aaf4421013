/*
 * Indexes SoulSuppressConfig rows by Id and adds queries over the set of keys. FindConfigById
 * looks up a row without the debug warning, IsLast tests whether any larger key exists, and
 * FirstId finds the smallest key. LoadConfig or OnAfterDeserialize must fill the dictionary first.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulSuppressConfigs
{
    private Dictionary<int, SoulSuppressConfig> _configs;

    [SerializeField]
    private List<SoulSuppressConfig> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulSuppressConfig>(path, "Id");
    }

    public SoulSuppressConfig GetConfigById(int id)
    {
        SoulSuppressConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulSuppressConfig config for: " + id);
        }

        return cfg;
    }

    public SoulSuppressConfig FindConfigById(int id)
    {
        SoulSuppressConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    /// <summary>
    /// The id need not exist. With keys {1,2,3}, IsLast(2) is false while IsLast(3) and IsLast(5)
    /// are true, and an empty table gives true.
    /// </summary>
    public bool IsLast(int id)
    {
        foreach (int key in _configs.Keys)
        {
            if (key > id)
            {
                return false;
            }
        }
        return true;
    }

    public int FirstId
    {
        get
        {
            // 0 is the starting value. The first key seen replaces it, and after that any smaller
            // key does. Keys {3,1,2} give 1, and an empty table returns 0.
            int firstId = 0;
            foreach (int key in _configs.Keys)
            {
                if (firstId == 0 || key < firstId)
                {
                    firstId = key;
                }
            }
            return firstId;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulSuppressConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulSuppressConfig>();
        _configList.AddRange(_configs.Values);
    }
}
