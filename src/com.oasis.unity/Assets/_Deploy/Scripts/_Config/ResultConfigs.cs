/*
 * Looks up ResultConfig rows by ConfigID through a dictionary that LoadConfig fills from the
 * "ConfigID" column or that OnAfterDeserialize rebuilds from the serialized list. GetConfigById
 * warns under Global.DEBUG when an id is absent, while FindConfigById returns null quietly. Both
 * throw if neither filling step has run.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ResultConfigs
{
    private Dictionary<int, ResultConfig> _configs;

    [SerializeField]
    private List<ResultConfig> _configList;

    public ResultConfigs()
    {
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ResultConfig>(path, "ConfigID");
    }

    public ResultConfig GetConfigById(int id)
    {
        ResultConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG)
        {
            if (cfg == null)
            {
                Debug.LogWarning("Failed to find ResultConfig config for: " + id);
            }
        }

        return cfg;
    }

    public ResultConfig FindConfigById(int id)
    {
        ResultConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    /// <summary>
    /// Exposes the live dictionary, so additions or removals through it affect every later lookup
    /// but do not reach the list until OnBeforeSerialize.
    /// </summary>
    public Dictionary<int, ResultConfig> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ResultConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ResultConfig>();
        _configList.AddRange(_configs.Values);
    }
}
