/*
 * Holds building upgrade rows: the experience needed, the required gang level, reward items,
 * unlocked privileges and description numbers. The two arrays are parsed from text via
 * ConfigLoader.ParseArrayOfStruct. GangBuildLevelConfigs keys rows by the BuildID column when
 * loading from a path, and by the BuildID property when rebuilding from its serialized list. Its
 * lookups return null for unknown keys.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 建筑升级表
/// </summary>
[Serializable]
public class GangBuildLevelConfig
{
	[SerializeField]
	private int _buildID; ///<配置ID
	[SerializeField]
	private int _buildExp; ///<建筑升级经验
	[SerializeField]
	private int _needGangLevel; ///<需要帮派等级
	[SerializeField]
	private RewardItem[] _rewardItem; ///<升级赠送物品
	[SerializeField]
	private Privilege[] _privilege; ///<升级解锁权限
	[SerializeField]
	private int _descID; ///<升级描叙
	[SerializeField]
	private int _effectDesc; ///<效果描叙
	public int BuildID
	{
		get
        {
			return _buildID;
        }
		set
        {
			_buildID = value;
        }
	}

	public int BuildExp
	{
		get
        {
			return _buildExp;
        }
		set
        {
			_buildExp = value;
        }
	}

	public int NeedGangLevel
	{
		get
        {
			return _needGangLevel;
        }
		set
        {
			_needGangLevel = value;
        }
	}

	public RewardItem[] RewardItem
	{
		get
        {
			return _rewardItem;
        }
		set
        {
			_rewardItem = value;
        }
	}

	public Privilege[] Privilege
	{
		get
        {
			return _privilege;
        }
		set
        {
			_privilege = value;
        }
	}

	public int DescID
	{
		get
        {
			return _descID;
        }
		set
        {
			_descID = value;
        }
	}

	public int EffectDesc
	{
		get
        {
			return _effectDesc;
        }
		set
        {
			_effectDesc = value;
        }
	}
	/// <summary>
	/// Packs a building id and a level into one int as buildId * 100 + level; for example, building
	/// 3 at level 5 gives 305. Results stay distinct only while the level is between 0 and 99,
	/// because (3, 100) gives 400, the same as (4, 0).
	/// </summary>
	public static int GetConfigId(int buildId, int level)
        {
            return buildId * 100 + level;
        }
	public void ParseRewardItem(string text)
	{
		_rewardItem = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

	/// <summary>
	/// Overwrites _privilege with the parsed array; ParseRewardItem does the same for _rewardItem.
	/// </summary>
	public void ParsePrivilege(string text)
	{
		_privilege = ConfigLoader.ParseArrayOfStruct<Privilege>(text);
    }

}

[Serializable]
public class GangBuildLevelConfigs
{
    private Dictionary<int, GangBuildLevelConfig> _configs;
    public void LoadConfig(string path)
    {
		_configs = ConfigLoader.Load<int, GangBuildLevelConfig>(path, "BuildID");
    }

    public GangBuildLevelConfig GetConfigById(int id)
    {
        GangBuildLevelConfig ret = null;
        _configs.TryGetValue(id, out ret);

        if (Global.DEBUG && ret == null)
        {
            Debug.LogWarning("Failed to find GangBuildLevelConfig config for: " + id);
        }

        return ret;
    }

    public GangBuildLevelConfig FindConfigById(int id)
    {
        GangBuildLevelConfig ret = null;
        _configs.TryGetValue(id, out ret);

        return ret;
    }


    /// <summary>
    /// Exposes the same dictionary instance that the lookups read.
    /// </summary>
    public Dictionary<int, GangBuildLevelConfig> Configs { get { return _configs; } }

    [SerializeField]
    private List<GangBuildLevelConfig> _configList;

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangBuildLevelConfig>();

        for (int i = 0; i < _configList.Count; ++i)
        {
            // Entries are keyed by BuildID, so two rows with the same BuildID make Add throw.
            _configs.Add(_configList[i].BuildID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GangBuildLevelConfig>();
        _configList.AddRange(_configs.Values);
    }
}
