/*
 * Keeps ExamSetting rows keyed by ConfigId for two lookups: GetConfigById warns on a miss when
 * Global.DEBUG is set, and FindConfigById does not. LoadConfig or OnAfterDeserialize fills the
 * dictionary, and OnBeforeSerialize copies it back to the serialized list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExamSettings
{
    private Dictionary<int, ExamSetting> _configs;

    [SerializeField]
    private List<ExamSetting> _configList;

    public List<ExamSetting> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ExamSetting>(path, "ConfigId");
    }

    public ExamSetting GetConfigById(int id)
    {
        ExamSetting config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ExamSetting config for: " + id);
        }
        return config;
    }

    public ExamSetting FindConfigById(int id)
    {
        ExamSetting config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ExamSetting> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        // A fresh dictionary replaces any loaded one, so the serialized list becomes the only
        // source of rows.
        _configs = new Dictionary<int, ExamSetting>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExamSetting>();
        _configList.AddRange(_configs.Values);
    }
}
