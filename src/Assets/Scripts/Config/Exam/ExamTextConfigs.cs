/*
 * Maps ExamTextConfig rows by Id. LoadConfig builds the dictionary from a path and
 * OnAfterDeserialize builds it from the serialized list, and one of them must run before
 * GetConfigById or FindConfigById. OnBeforeSerialize turns the dictionary back into a new list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExamTextConfigs
{
    private Dictionary<int, ExamTextConfig> _configs;

    [SerializeField]
    private List<ExamTextConfig> _configList;

    public List<ExamTextConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ExamTextConfig>(path, "Id");
    }

    public ExamTextConfig GetConfigById(int id)
    {
        ExamTextConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ExamTextConfig config for: " + id);
        }
        return config;
    }

    public ExamTextConfig FindConfigById(int id)
    {
        ExamTextConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    /// <summary>
    /// Exposes the live dictionary, so it is null before any load, and edits made through it show
    /// up in lookups.
    /// </summary>
    public Dictionary<int, ExamTextConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExamTextConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Edits made directly to ConfigList are lost here, because the list is rebuilt from the
        // dictionary.
        _configList = new List<ExamTextConfig>();
        _configList.AddRange(_configs.Values);
    }
}
