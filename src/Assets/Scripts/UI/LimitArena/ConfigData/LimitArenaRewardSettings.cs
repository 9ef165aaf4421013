/*
 * Stores LimitArenaRewardSetting rows by Id through the same LoadConfig, OnAfterDeserialize and
 * OnBeforeSerialize round trip as the other config holders. GetLimitArenaRewardList adds an
 * ordered view: it hands out _configList sorted by ascending Id. The sort runs on the first call
 * only, guarded by _isInit, and reorders the stored list itself rather than a copy.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LimitArenaRewardSettings
{
    private Dictionary<int, LimitArenaRewardSetting> _configs;

    [SerializeField]
    private List<LimitArenaRewardSetting> _configList;

    /// <summary>
    /// Stays true after the first sort, and OnBeforeSerialize replaces _configList without
    /// resetting it, so later calls return the new list in the order AddRange produced.
    /// </summary>
    private bool _isInit;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, LimitArenaRewardSetting>(path, "Id");
    }

    public LimitArenaRewardSetting GetConfigById(int id)
    {
        LimitArenaRewardSetting config = null;
        _configs.TryGetValue(id, out config);
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find LimitArenaRewardSetting config for: " + id);
        }
        return config;
    }
    public LimitArenaRewardSetting FindConfigById(int id)
    {
        LimitArenaRewardSetting config = null;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, LimitArenaRewardSetting> Configs
    {
        get { return _configs; }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, LimitArenaRewardSetting>();
        int count = _configList.Count;
        for (int i = 0; i < count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<LimitArenaRewardSetting>();
        _configList.AddRange(_configs.Values);
    }

    private int SortLimitArenaReward(LimitArenaRewardSetting left, LimitArenaRewardSetting right)
    {
        // Orders by ascending Id: for ids 3 and 1, the comparison of 3 against 1 returns 1, so 1
        // sorts first. Equal ids also return 1.
        return (left.Id < right.Id) ? -1 : 1;
    }


    public List<LimitArenaRewardSetting> GetLimitArenaRewardList()
    {
        if (_isInit == false)
        {
            _isInit = true;
            _configList.Sort(SortLimitArenaReward);
        }
        return _configList;
    }
}
