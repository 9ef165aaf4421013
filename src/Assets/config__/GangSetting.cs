/*
 * Holds gang-wide settings such as time limits, support caps and ratios, rule ids and item ids,
 * along with a table of such rows keyed by Id. Most values arrive as plain ints. The two support
 * ratios are parsed from text and scaled by 0.0001, and the rule list is split on ';' through
 * ConfigLoader.Split. GangSettings loads rows from a path via ConfigLoader.Load or rebuilds them
 * from its serialized list. Its lookups return null for an Id it does not have.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮会配置表
/// </summary>
[Serializable]
public class GangSetting
{
	[SerializeField]
	private int _id; ///<Id
	[SerializeField]
	private int _limitTime; ///<当创建帮派时申请该职位的人数不足需求数量时，多少时间解除限制，单位为小时
	[SerializeField]
	private int _dealApplyer; ///<自动清理或同意入帮申请的时间间隔，单位为小时
	[SerializeField]
	private int _worshiptime; ///<膜拜的默认冷却时间，单位为小时
	[SerializeField]
	private int _maxHealth; ///<当帮派资金（帮派财富值）达到该值时，帮派处于最高帮派繁荣度
	[SerializeField]
	private int _createSoul; ///<帮派创建需要人数
	[SerializeField]
	private int _supportCd; ///<个人对帮派进行一次资助的CD时间，单位为秒
	[SerializeField]
	private int _supportRewardS; ///<个人向帮派提供财富值时的上限，单位为钱币数量
	[SerializeField]
	private int _supportRewardT; ///<帮派向个人提供贡献度的上限，单位为贡献度数量
	/// <summary>
	/// Stored already scaled: ParseSupportRatioS turns a whole-number value such as 2500 into 0.25.
	/// </summary>
	[SerializeField]
	private float _supportRatioS; ///<个人向帮派提供财富值时使帮派提高的对应繁荣度百分比
	/// <summary>
	/// Scaled the same way by ParseSupportRatioT.
	/// </summary>
	[SerializeField]
	private float _supportRatioT; ///<帮派向个人提供贡献度时个人获得的贡献度百分比
	[SerializeField]
	private int _needPlayerLevel; ///<加入帮派需要的最低等级
	/// <summary>
	/// Filled by ParseRuleList, which splits the source text on ';'.
	/// </summary>
	[SerializeField]
	private int[] _ruleList; ///<规章列表
	[SerializeField]
	private int _maxGangCount; ///<房间内帮派数量大于该值不再能创建帮派
	[SerializeField]
	private int _activityCd; ///<玩家申请帮派活动的cd时间
	[SerializeField]
	private int _refreshTime; ///<帮派俱乐部刷新时间
	[SerializeField]
	private int _maxSupportMoney; ///<单次最大帮派资助额度
	[SerializeField]
	private int _supportLevelSet; ///<资助增加的玩家等级数
	[SerializeField]
	private int _maxLogCount; ///<添加的最大log数
	[SerializeField]
	private int _maxCharCount; ///<公告，宣言的最大字符数
	[SerializeField]
	private int _activityOpenPower; ///<帮派活动开启最低帮派威望
	[SerializeField]
	private int _activeDay; ///<玩家活动开启最低连续登录天数
	[SerializeField]
	private int _listNewsCount; ///<列表刷新最大个数
	[SerializeField]
	private int _gangNameChangeItemID; ///<行会重命名所需道具
	[SerializeField]
	private int _gangExpItemID; ///<行会增长经验需要的道具id
	[SerializeField]
	private int _gangPointItemID; ///<行会增长威望需要道具id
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

	public int LimitTime
	{
		get
        {
			return _limitTime;
        }
		set
        {
			_limitTime = value;
        }
	}

	public int DealApplyer
	{
		get
        {
			return _dealApplyer;
        }
		set
        {
			_dealApplyer = value;
        }
	}

	public int Worshiptime
	{
		get
        {
			return _worshiptime;
        }
		set
        {
			_worshiptime = value;
        }
	}

	public int MaxHealth
	{
		get
        {
			return _maxHealth;
        }
		set
        {
			_maxHealth = value;
        }
	}

	public int CreateSoul
	{
		get
        {
			return _createSoul;
        }
		set
        {
			_createSoul = value;
        }
	}

	public int SupportCd
	{
		get
        {
			return _supportCd;
        }
		set
        {
			_supportCd = value;
        }
	}

	public int SupportRewardS
	{
		get
        {
			return _supportRewardS;
        }
		set
        {
			_supportRewardS = value;
        }
	}

	public int SupportRewardT
	{
		get
        {
			return _supportRewardT;
        }
		set
        {
			_supportRewardT = value;
        }
	}

	public float SupportRatioS
	{
		get
        {
			return _supportRatioS;
        }
		set
        {
			_supportRatioS = value;
        }
	}

	public float SupportRatioT
	{
		get
        {
			return _supportRatioT;
        }
		set
        {
			_supportRatioT = value;
        }
	}

	public int NeedPlayerLevel
	{
		get
        {
			return _needPlayerLevel;
        }
		set
        {
			_needPlayerLevel = value;
        }
	}

	public int[] RuleList
	{
		get
        {
			return _ruleList;
        }
		set
        {
			_ruleList = value;
        }
	}

	public int MaxGangCount
	{
		get
        {
			return _maxGangCount;
        }
		set
        {
			_maxGangCount = value;
        }
	}

	public int ActivityCd
	{
		get
        {
			return _activityCd;
        }
		set
        {
			_activityCd = value;
        }
	}

	public int RefreshTime
	{
		get
        {
			return _refreshTime;
        }
		set
        {
			_refreshTime = value;
        }
	}

	public int MaxSupportMoney
	{
		get
        {
			return _maxSupportMoney;
        }
		set
        {
			_maxSupportMoney = value;
        }
	}

	public int SupportLevelSet
	{
		get
        {
			return _supportLevelSet;
        }
		set
        {
			_supportLevelSet = value;
        }
	}

	public int MaxLogCount
	{
		get
        {
			return _maxLogCount;
        }
		set
        {
			_maxLogCount = value;
        }
	}

	public int MaxCharCount
	{
		get
        {
			return _maxCharCount;
        }
		set
        {
			_maxCharCount = value;
        }
	}

	public int ActivityOpenPower
	{
		get
        {
			return _activityOpenPower;
        }
		set
        {
			_activityOpenPower = value;
        }
	}

	public int ActiveDay
	{
		get
        {
			return _activeDay;
        }
		set
        {
			_activeDay = value;
        }
	}

	public int ListNewsCount
	{
		get
        {
			return _listNewsCount;
        }
		set
        {
			_listNewsCount = value;
        }
	}

	public int GangNameChangeItemID
	{
		get
        {
			return _gangNameChangeItemID;
        }
		set
        {
			_gangNameChangeItemID = value;
        }
	}

	public int GangExpItemID
	{
		get
        {
			return _gangExpItemID;
        }
		set
        {
			_gangExpItemID = value;
        }
	}

	public int GangPointItemID
	{
		get
        {
			return _gangPointItemID;
        }
		set
        {
			_gangPointItemID = value;
        }
	}
	public void ParseSupportRatioS(string text)
	{
		// float.TryParse writes straight into the field, so on failure the field becomes 0 and
		// keeps that value. The warning below appears only when Global.DEBUG is true. TryParse
		// reads the text using the current culture's number format.
		if (float.TryParse(text, out _supportRatioS))
		{
			// Converts a value given in ten-thousandths into a fraction: 2500 becomes 0.25 and
			// 10000 becomes 1.0. Calling the method twice with the same text gives the same
			// result, because TryParse overwrites the field before scaling.
			_supportRatioS *= 0.0001f; ///<万int转小浮点
		}
		else if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Failed to parse string {0} in GangSetting's SupportRatioS", text));
		}
    }

	public void ParseSupportRatioT(string text)
	{
		// Applies the same parse and scale as ParseSupportRatioS to _supportRatioT: 500 becomes
		// 0.05, and unparsable text leaves 0.
		if (float.TryParse(text, out _supportRatioT))
		{
			_supportRatioT *= 0.0001f; ///<万int转小浮点
		}
		else if (Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Failed to parse string {0} in GangSetting's SupportRatioT", text));
		}
    }

	public void ParseRuleList(string text)
	{
		// Replaces the whole rule list with the split result.
		_ruleList = ConfigLoader.Split(text, ';');
    }

}

[Serializable]
public class GangSettings
{
    /// <summary>
    /// The table read by GetConfigById and FindConfigById. It is null until LoadConfig or
    /// OnAfterDeserialize assigns it.
    /// </summary>
    private Dictionary<int, GangSetting> _configs;
    public void LoadConfig(string path)
    {
		_configs = ConfigLoader.Load<int, GangSetting>(path, "Id");
    }

    /// <summary>
    /// Returns null for an unknown Id, and logs a warning only under Global.DEBUG.
    /// </summary>
    public GangSetting GetConfigById(int id)
    {
        GangSetting ret = null;
        _configs.TryGetValue(id, out ret);

        if (Global.DEBUG && ret == null)
        {
            Debug.LogWarning("Failed to find GangSetting config for: " + id);
        }

        return ret;
    }

    public GangSetting FindConfigById(int id)
    {
        GangSetting ret = null;
        _configs.TryGetValue(id, out ret);

        return ret;
    }


    /// <summary>
    /// Exposes the dictionary itself, so callers that change it change what the lookups return.
    /// </summary>
    public Dictionary<int, GangSetting> Configs { get { return _configs; } }

    [SerializeField]
    private List<GangSetting> _configList;

    /// <summary>
    /// Rebuilds the dictionary from _configList, keyed by Id. A duplicate Id makes Add throw and
    /// leaves a partly filled dictionary.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangSetting>();

        for (int i = 0; i < _configList.Count; ++i)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    /// <summary>
    /// Copies the dictionary values into a new list. The list order follows Dictionary.Values, not
    /// necessarily the load order.
    /// </summary>
    public void OnBeforeSerialize()
    {
        _configList = new List<GangSetting>();
        _configList.AddRange(_configs.Values);
    }
}
