/*
 * Holds one row per gang activity instance, plus a table of rows keyed by Id. Most fields are
 * plain ints copied in by ConfigLoader. The Parse methods handle the fields that need conversion:
 * one int, two int arrays split on ';' and one float. GangInstanceConfigs fills its dictionary
 * either from a path via ConfigLoader.Load or from _configList via OnAfterDeserialize, and
 * ConfigList exposes that list directly.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮会活动副本表
/// </summary>
[Serializable]
public class GangInstanceConfig
{
	[SerializeField]
	private int _id;
	[SerializeField]
	private int _name;
	[SerializeField]
	private int _levelId;
	[SerializeField]
	private int _open;
	[SerializeField]
	private int _active;
	[SerializeField]
	private int _reward;
	[SerializeField]
	private int _time;
	/// <summary>
	/// Filled by ParseRankReward, which splits the source text on ';' into ints; _rewardItem below
	/// is filled the same way by ParseRewardItem.
	/// </summary>
	[SerializeField]
	private int[] _rankReward;
	[SerializeField]
	private int _inactiveDesc;
	[SerializeField]
	private int _dayTimes;
	[SerializeField]
	private int _monsterLevel;
	[SerializeField]
	private int[] _rewardItem;
	/// <summary>
	/// The only float field in this row. ParseBattleTime stores the parsed value as it is, with no
	/// scaling.
	/// </summary>
	[SerializeField]
	private float _battleTime;
	[SerializeField]
	private int _killReward;
	public int Id
	{
		get
        {
			return _id;
        }
		set
        {
			_id = value;
        }
	}

	public int Name
	{
		get
        {
			return _name;
        }
		set
        {
			_name = value;
        }
	}

	public int LevelId
	{
		get
        {
			return _levelId;
        }
		set
        {
			_levelId = value;
        }
	}

	public int Open
	{
		get
        {
			return _open;
        }
		set
        {
			_open = value;
        }
	}

	public int Active
	{
		get
        {
			return _active;
        }
		set
        {
			_active = value;
        }
	}

	public int Reward
	{
		get
        {
			return _reward;
        }
		set
        {
			_reward = value;
        }
	}

	public int Time
	{
		get
        {
			return _time;
        }
		set
        {
			_time = value;
        }
	}

	public int[] RankReward
	{
		get
        {
			return _rankReward;
        }
		set
        {
			_rankReward = value;
        }
	}

	public int InactiveDesc
	{
		get
        {
			return _inactiveDesc;
        }
		set
        {
			_inactiveDesc = value;
        }
	}

	public int DayTimes
	{
		get
        {
			return _dayTimes;
        }
		set
        {
			_dayTimes = value;
        }
	}

	public int MonsterLevel
	{
		get
        {
			return _monsterLevel;
        }
		set
        {
			_monsterLevel = value;
        }
	}

	public int[] RewardItem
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

	public float BattleTime
	{
		get
        {
			return _battleTime;
        }
		set
        {
			_battleTime = value;
        }
	}

	public int KillReward
	{
		get
        {
			return _killReward;
        }
		set
        {
			_killReward = value;
        }
	}
	public void ParseReward(string text)
	{
		_reward = ConfigLoader.ParseInt(text);
    }

	public void ParseRankReward(string text)
	{
		_rankReward = ConfigLoader.Split(text, ';');
    }

	public void ParseRewardItem(string text)
	{
		_rewardItem = ConfigLoader.Split(text, ';');
    }

	public void ParseBattleTime(string text)
	{
		_battleTime = ConfigLoader.ParseFloat(text);
    }

}

[Serializable]
public class GangInstanceConfigs
{
    private Dictionary<int, GangInstanceConfig> _configs;
    public void LoadConfig(string path)
    {
		_configs = ConfigLoader.Load<int, GangInstanceConfig>(path, "Id");
    }

    /// <summary>
    /// Returns null for an unknown Id. Under Global.DEBUG it also logs a warning, which
    /// FindConfigById never does.
    /// </summary>
    public GangInstanceConfig GetConfigById(int id)
    {
        GangInstanceConfig ret = null;
        _configs.TryGetValue(id, out ret);

        if (Global.DEBUG && ret == null)
        {
            Debug.LogWarning("Failed to find GangInstanceConfig config for: " + id);
        }

        return ret;
    }

    public GangInstanceConfig FindConfigById(int id)
    {
        GangInstanceConfig ret = null;
        _configs.TryGetValue(id, out ret);

        return ret;
    }


    public Dictionary<int, GangInstanceConfig> Configs { get { return _configs; } }

    [SerializeField]
    private List<GangInstanceConfig> _configList;

    /// <summary>
    /// Rebuilds the dictionary from _configList, keyed by each entry's Id. A null list throws
    /// NullReferenceException, and a repeated Id makes Add throw ArgumentException.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangInstanceConfig>();

        for (int i = 0; i < _configList.Count; ++i)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    /// <summary>
    /// Refills _configList from the dictionary values. Run it after LoadConfig if ConfigList should
    /// reflect the loaded rows, since LoadConfig alone does not touch the list.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<GangInstanceConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Returns the serialized list, not a copy. Changes to it reach the dictionary only after the
    /// next OnAfterDeserialize.
    /// </summary>
    public List<GangInstanceConfig> ConfigList {get {return _configList;}}
}
