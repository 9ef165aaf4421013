using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class AchievementConfigs
{
    private Dictionary<int, int> _needAchievementDic;
    private Dictionary<int, AchievementConfig> _configs;

    [SerializeField]
    private List<AchievementConfig> _configList;

    public void InitNeedAchievementDic()
    {
        _needAchievementDic = new Dictionary<int, int>();
        AchievementConfig ac = null;
        for (int i = 0; i < _configList.Count; ++i)
        {
            ac = _configList[i];
            if(ac.NeedAchievement != 0)
            {
                _needAchievementDic.Add(ac.NeedAchievement, ac.Id);
            }
        }
    }

    public int GetAchcievementIDNeedTheID(int id)
    {
        if(_needAchievementDic.ContainsKey(id))
        {
            return _needAchievementDic[id];
        }
        return -1;
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, AchievementConfig>(path, "Id");
    }

    public AchievementConfig GetConfigById(int id)
    {
        AchievementConfig taskConfig;
        _configs.TryGetValue(id, out taskConfig);

        if (Global.DEBUG && taskConfig == null)
        {
            Debug.LogWarning("Failed to find AchievementConfig config for: " + id);
        }
        return taskConfig;
    }

    public AchievementConfig FindConfigById(int id)
    {
        AchievementConfig taskConfig;
        _configs.TryGetValue(id, out taskConfig);
        return taskConfig;
    }

    public Dictionary<int, AchievementConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    /// <summary>
    /// This function is called after the object is
    /// de-serialized. This function is useful to
    /// initialized some data based on the de-serialized
    /// values.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, AchievementConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    /// <summary>
    /// This function is called before the object
    /// is serialized. This function is useful to prepare
    /// the data that needs serialization when the serializer
    /// will call the OnAfterDeserialize() function.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<AchievementConfig>();
        _configList.AddRange(_configs.Values);
    }
}
