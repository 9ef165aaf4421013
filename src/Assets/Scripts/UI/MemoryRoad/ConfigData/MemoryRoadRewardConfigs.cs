/*
 * Holds MemoryRoadRewardConfig rows keyed by StageId, with the shared load, lookup and serialize
 * round trip. It also adds an ordered view: GetConfigList sorts _configList by ascending StageId
 * on its first call and returns that same list afterwards. GetLastRewardConfig builds on that sort
 * to return the row with the highest StageId.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

[System.Serializable]
public class MemoryRoadRewardConfigs
{
    private Dictionary<int, MemoryRoadRewardConfig> _configs;

    [SerializeField]
    private List<MemoryRoadRewardConfig> _configList;

    /// <summary>
    /// Guards the one-time sort. It is not reset when OnBeforeSerialize replaces _configList.
    /// </summary>
    private bool _isInit;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, MemoryRoadRewardConfig>(path, "StageId");
    }

    public MemoryRoadRewardConfig GetConfigById(int id)
    {
        MemoryRoadRewardConfig config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find MemoryRoadRewardConfig config for: " + id);
        }
        return config;
    }
    public MemoryRoadRewardConfig FindConfigById(int id)
    {
        MemoryRoadRewardConfig config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, MemoryRoadRewardConfig> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, MemoryRoadRewardConfig>();
        int count = _configList.Count;
        for (int i = 0; i < count; i++)
        {
            _configs.Add(_configList[i].StageId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<MemoryRoadRewardConfig>();
        _configList.AddRange(_configs.Values);
    }

    public List<MemoryRoadRewardConfig> GetConfigList()
    {
        if (_isInit == false)
        {
            _isInit = true;
            _configList.Sort(SortConfig);
        }
        return _configList;
    }

    private static int SortConfig(MemoryRoadRewardConfig a, MemoryRoadRewardConfig b)
    {
        // For example, StageIds 4, 2 and 7 come out as 2, 4, 7. Equal ids compare as 1.
        return (a.StageId < b.StageId) ? -1 : 1;
    }

    /// <summary>
    /// 获取最后一个配置信息
    /// </summary>
    /// <returns></returns>
    public MemoryRoadRewardConfig GetLastRewardConfig()
    {
        // Relies on GetConfigList's sort so that the last element has the largest StageId. On an
        // empty list the index is -1, and the List indexer throws ArgumentOutOfRangeException.
        List<MemoryRoadRewardConfig> list = GetConfigList();
        return list[list.Count - 1];
    }
}
