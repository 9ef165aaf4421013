/*
 * Holds one gang battle configuration row and a keyed table of such rows. GangBattleSetting stores
 * scalar settings and three reward arrays, and its Parse methods fill those arrays from text
 * through ConfigLoader.ParseArrayOfStruct. GangBattleSettings builds an int-keyed dictionary in
 * one of two ways: from a file path via ConfigLoader.Load, keyed by the ConfigID column, or from
 * the serialized _configList via OnAfterDeserialize. It serves every lookup from that dictionary.
 * OnBeforeSerialize copies the dictionary back into the list, so the list and the dictionary agree
 * only right after one of these calls.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮战配置
/// </summary>
[Serializable]
public class GangBattleSetting
{
	[SerializeField]
	private int _configID; ///<配置ID
	[SerializeField]
	private int _registrationNum; ///<召开战斗需要该帮派拥有的人数
	[SerializeField]
	private int _challengeTimes; ///<召开战斗需要该帮派拥有的可挑战次数
	[SerializeField]
	private RewardItem[] _winningAward; ///<挑战胜利奖励
	[SerializeField]
	private RewardItem[] _failingAward; ///<挑战失败奖励
	[SerializeField]
	private RewardItem[] _luckyGangRanking; ///<幸运帮派排名奖励
	[SerializeField]
	private int _openBattleLevel; ///<该帮战在帮派等级多少级的基础上开启
	[SerializeField]
	private int _levelId; ///<地图ID
	[SerializeField]
	private int _fightTime; ///<活动时间（分钟）
	[SerializeField]
	private int _victoryScore; ///<挑战胜利帮派胜点数量
	[SerializeField]
	private int _failScore; ///<挑战失败帮派胜点数量
	public int ConfigID
	{
		get
        {
			return _configID;
        }
		set
        {
			_configID = value;
        }
	}

	public int RegistrationNum
	{
		get
        {
			return _registrationNum;
        }
		set
        {
			_registrationNum = value;
        }
	}

	public int ChallengeTimes
	{
		get
        {
			return _challengeTimes;
        }
		set
        {
			_challengeTimes = value;
        }
	}

	public RewardItem[] WinningAward
	{
		get
        {
			return _winningAward;
        }
		set
        {
			_winningAward = value;
        }
	}

	public RewardItem[] FailingAward
	{
		get
        {
			return _failingAward;
        }
		set
        {
			_failingAward = value;
        }
	}

	public RewardItem[] LuckyGangRanking
	{
		get
        {
			return _luckyGangRanking;
        }
		set
        {
			_luckyGangRanking = value;
        }
	}

	public int OpenBattleLevel
	{
		get
        {
			return _openBattleLevel;
        }
		set
        {
			_openBattleLevel = value;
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

	public int FightTime
	{
		get
        {
			return _fightTime;
        }
		set
        {
			_fightTime = value;
        }
	}

	public int VictoryScore
	{
		get
        {
			return _victoryScore;
        }
		set
        {
			_victoryScore = value;
        }
	}

	public int FailScore
	{
		get
        {
			return _failScore;
        }
		set
        {
			_failScore = value;
        }
	}
	/// <summary>
	/// Replaces the whole array rather than appending to it, so a second call discards the earlier
	/// rewards; the other two Parse methods behave the same way.
	/// </summary>
	public void ParseWinningAward(string text)
	{
		_winningAward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

	public void ParseFailingAward(string text)
	{
		_failingAward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

	public void ParseLuckyGangRanking(string text)
	{
		_luckyGangRanking = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

}

[Serializable]
public class GangBattleSettings
{
    /// <summary>
    /// The lookups below read this table without a null check, and it stays null until LoadConfig
    /// or OnAfterDeserialize assigns it.
    /// </summary>
    private Dictionary<int, GangBattleSetting> _configs;
    public void LoadConfig(string path)
    {
		_configs = ConfigLoader.Load<int, GangBattleSetting>(path, "ConfigID");
    }

    /// <summary>
    /// Returns null for an unknown id. When Global.DEBUG is set it also logs a warning, which is
    /// its only difference from FindConfigById.
    /// </summary>
    public GangBattleSetting GetConfigById(int id)
    {
        GangBattleSetting ret = null;
        _configs.TryGetValue(id, out ret);

        if (Global.DEBUG && ret == null)
        {
            Debug.LogWarning("Failed to find GangBattleSetting config for: " + id);
        }

        return ret;
    }

    public GangBattleSetting FindConfigById(int id)
    {
        GangBattleSetting ret = null;
        _configs.TryGetValue(id, out ret);

        return ret;
    }


    /// <summary>
    /// Returns the live dictionary, so edits made through it change what the lookups return.
    /// </summary>
    public Dictionary<int, GangBattleSetting> Configs { get { return _configs; } }

    [SerializeField]
    private List<GangBattleSetting> _configList;

    /// <summary>
    /// Rebuilds the dictionary from the list, keyed by each entry's ConfigID. If two entries share
    /// a ConfigID, for example two rows with ConfigID 5, Dictionary.Add throws.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangBattleSetting>();

        for (int i = 0; i < _configList.Count; ++i)
        {
            _configs.Add(_configList[i].ConfigID, _configList[i]);
        }
    }

    /// <summary>
    /// Copies the dictionary values into a fresh list. Dictionary does not guarantee value order,
    /// so the list order need not match the load order.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<GangBattleSetting>();
        _configList.AddRange(_configs.Values);
    }
}
