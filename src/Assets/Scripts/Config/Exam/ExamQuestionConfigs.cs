/*
 * Looks up ExamQuestionConfig rows by Id in a dictionary that LoadConfig fills or
 * OnAfterDeserialize rebuilds from the serialized list. OnBeforeSerialize copies the dictionary
 * back into a new list.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ExamQuestionConfigs
{
    private Dictionary<int, ExamQuestionConfig> _configs;

    [SerializeField]
    private List<ExamQuestionConfig> _configList;

    public List<ExamQuestionConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, ExamQuestionConfig>(path, "Id");
    }

    public ExamQuestionConfig GetConfigById(int id)
    {
        ExamQuestionConfig config;
        // Throws if neither LoadConfig nor OnAfterDeserialize has run, because _configs is still
        // null.
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find ExamQuestionConfig config for: " + id);
        }
        return config;
    }

    public ExamQuestionConfig FindConfigById(int id)
    {
        ExamQuestionConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, ExamQuestionConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, ExamQuestionConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<ExamQuestionConfig>();
        // Row order in the new list follows Dictionary enumeration, which is not guaranteed to
        // match the order of the original list.
        _configList.AddRange(_configs.Values);
    }
}
