/*
 * Holds gang level rows and a table of them keyed by GangLevel. Each row has the experience
 * needed, a description number and an array of unlocked privileges parsed from text.
 * GangLevelConfigs loads rows by the GangLevel column or rebuilds them from its serialized list
 * when OnAfterDeserialize is called. Its lookups return null for a level it does not hold.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮派等级配置
/// </summary>
[Serializable]
public class GangLevelConfig
{
	[SerializeField]
	private int _gangLevel; ///<帮派等级
	[SerializeField]
	private int _gangLevelExp; ///<帮派升级所需经验
	[SerializeField]
	private int _gangLevelDesc; ///<描述信息
	[SerializeField]
	private Privilege[] _gangLevelPower; ///<解锁权限
	public int GangLevel
	{
		get
        {
			return _gangLevel;
        }
		set
        {
			_gangLevel = value;
        }
	}

	public int GangLevelExp
	{
		get
        {
			return _gangLevelExp;
        }
		set
        {
			_gangLevelExp = value;
        }
	}

	public int GangLevelDesc
	{
		get
        {
			return _gangLevelDesc;
        }
		set
        {
			_gangLevelDesc = value;
        }
	}

	public Privilege[] GangLevelPower
	{
		get
        {
			return _gangLevelPower;
        }
		set
        {
			_gangLevelPower = value;
        }
	}
	public void ParseGangLevelPower(string text)
	{
		_gangLevelPower = ConfigLoader.ParseArrayOfStruct<Privilege>(text);
    }

}

[Serializable]
public class GangLevelConfigs
{
    private Dictionary<int, GangLevelConfig> _configs;
    public void LoadConfig(string path)
    {
		_configs = ConfigLoader.Load<int, GangLevelConfig>(path, "GangLevel");
    }

    public GangLevelConfig GetConfigById(int id)
    {
        GangLevelConfig ret = null;
        _configs.TryGetValue(id, out ret);

        if (Global.DEBUG && ret == null)
        {
            Debug.LogWarning("Failed to find GangLevelConfig config for: " + id);
        }

        return ret;
    }

    public GangLevelConfig FindConfigById(int id)
    {
        GangLevelConfig ret = null;
        _configs.TryGetValue(id, out ret);

        return ret;
    }


    public Dictionary<int, GangLevelConfig> Configs { get { return _configs; } }

    [SerializeField]
    private List<GangLevelConfig> _configList;

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangLevelConfig>();

        for (int i = 0; i < _configList.Count; ++i)
        {
            // Levels serve as the keys, so the list must not contain the same GangLevel twice, or
            // Add throws.
            _configs.Add(_configList[i].GangLevel, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GangLevelConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Returns the serialized list. Its order comes from the dictionary's Values at the last
    /// OnBeforeSerialize, and Dictionary does not promise level order, so sort the list before
    /// relying on level order.
    /// </summary>
    public List<GangLevelConfig> GetConfigList()
    {
        return _configList;
    }
}
