/*
 * Holds one character row: a model name, a map figure id, fashion and skill id lists, a dating
 * limit, an unlock cost in items or diamonds, a buff, an unlock condition, per-quality fashion
 * benefits and a mood list. The Parse methods fill the array and struct fields by passing the text
 * to ConfigLoader.Split on ';', ParseStruct or ParseArrayOfStruct. GirlConfigs keys rows by Id,
 * loading them from a path or rebuilding them from _configList. Its lookups return null for
 * unknown ids.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 女生属性表数据来至SheetFemaleDate
/// </summary>
[Serializable]
public class GirlConfig
{
	[SerializeField]
	private int _id; ///<ID
	/// <summary>
	/// The only string field in these tables. It is copied as given, with no Parse method.
	/// </summary>
	[SerializeField]
	private string _resourceName; ///<角色的模型名称
	[SerializeField]
	private int _resourceId; ///<对应地图小人列表ID
	[SerializeField]
	private int _name; ///<姓名
	[SerializeField]
	private int[] _fashion; ///<对应时装表ID
	[SerializeField]
	private int[] _skill; ///<对应建筑物列表
	[SerializeField]
	private int _maxDating; ///<最大约会次数（MaxDateNum）
	/// <summary>
	/// A single struct, not an array; ParseNeedItem fills it through ConfigLoader.ParseStruct.
	/// </summary>
	[SerializeField]
	private NeedItem _needItem; ///<激活条件情人买消费道具（DateItem，DateItemNum）
	[SerializeField]
	private int _needMoney; ///<激活需要钻石（DateMoney）如果是首航则不需要（策划会手动将首航情人持有数量设置为大于1），和道具二选一，当道具不够时使用钻石
	[SerializeField]
	private int _buffId; ///<激活时获得BUFFID（BuffId）
	[SerializeField]
	private AcquireCondition _condition; ///<激活条件（Demand）
	[SerializeField]
	private FashionBenefit[] _fashionBenefit; ///<（按时装品质对应）
	/// <summary>
	/// Filled by ParseMoodList as an array of IdPair structs.
	/// </summary>
	[SerializeField]
	private IdPair[] _moodList; ///<（IDValue;IDValue;IDValue）
	[SerializeField]
	private int _specialMoodId; ///<如果有特殊心情会在这里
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

	public string ResourceName
	{
		get
        {
			return _resourceName;
        }
		set
        {
			_resourceName = value;
        }
	}

	public int ResourceId
	{
		get
        {
			return _resourceId;
        }
		set
        {
			_resourceId = value;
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

	public int[] Fashion
	{
		get
        {
			return _fashion;
        }
		set
        {
			_fashion = value;
        }
	}

	public int[] Skill
	{
		get
        {
			return _skill;
        }
		set
        {
			_skill = value;
        }
	}

	public int MaxDating
	{
		get
        {
			return _maxDating;
        }
		set
        {
			_maxDating = value;
        }
	}

	public NeedItem NeedItem
	{
		get
        {
			return _needItem;
        }
		set
        {
			_needItem = value;
        }
	}

	public int NeedMoney
	{
		get
        {
			return _needMoney;
        }
		set
        {
			_needMoney = value;
        }
	}

	public int BuffId
	{
		get
        {
			return _buffId;
        }
		set
        {
			_buffId = value;
        }
	}

	public AcquireCondition Condition
	{
		get
        {
			return _condition;
        }
		set
        {
			_condition = value;
        }
	}

	public FashionBenefit[] FashionBenefit
	{
		get
        {
			return _fashionBenefit;
        }
		set
        {
			_fashionBenefit = value;
        }
	}

	public IdPair[] MoodList
	{
		get
        {
			return _moodList;
        }
		set
        {
			_moodList = value;
        }
	}

	public int SpecialMoodId
	{
		get
        {
			return _specialMoodId;
        }
		set
        {
			_specialMoodId = value;
        }
	}

	/// <summary>
	/// Replaces _fashion with the ints split on ';'; ParseSkill does the same for _skill.
	/// </summary>
	public void ParseFashion(string text)
	{
		_fashion = ConfigLoader.Split(text, ';');
    }

	public void ParseSkill(string text)
	{
		_skill = ConfigLoader.Split(text, ';');
    }

	/// <summary>
	/// Parses one AcquireCondition struct from the whole text and overwrites the field.
	/// </summary>
	public void ParseCondition(string text)
	{
		_condition = ConfigLoader.ParseStruct<AcquireCondition>(text);
    }

	public void ParseNeedItem(string text)
	{
		_needItem = ConfigLoader.ParseStruct<NeedItem>(text);
    }

	/// <summary>
	/// ParseFashionBenefit and ParseMoodList each parse an array of structs and replace their field
	/// outright.
	/// </summary>
	public void ParseFashionBenefit(string text)
	{
		_fashionBenefit = ConfigLoader.ParseArrayOfStruct<FashionBenefit>(text);
    }

	public void ParseMoodList(string text)
	{
		_moodList = ConfigLoader.ParseArrayOfStruct<IdPair>(text);
    }
}

[Serializable]
public class GirlConfigs
{
    private Dictionary<int, GirlConfig> _configs;
    public void LoadConfig(string path)
    {
		_configs = ConfigLoader.Load<int, GirlConfig>(path, "Id");
    }

    /// <summary>
    /// Returns null for an unknown Id and logs a warning under Global.DEBUG; FindConfigById does
    /// the same lookup without the warning.
    /// </summary>
    public GirlConfig GetConfigById(int id)
    {
        GirlConfig ret = null;
        _configs.TryGetValue(id, out ret);

        if (Global.DEBUG && ret == null)
        {
            Debug.LogWarning("Failed to find GirlConfig config for: " + id);
        }

        return ret;
    }

    public GirlConfig FindConfigById(int id)
    {
        GirlConfig ret = null;
        _configs.TryGetValue(id, out ret);

        return ret;
    }


    public Dictionary<int, GirlConfig> Configs { get { return _configs; } }

    [SerializeField]
    private List<GirlConfig> _configList;

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GirlConfig>();

        for (int i = 0; i < _configList.Count; ++i)
        {
            // Entries are keyed by Id, so a repeated Id makes Add throw partway through the
            // rebuild.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Builds a fresh list from the dictionary values, so the serialized list matches the
        // current dictionary.
        _configList = new List<GirlConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Returns the serialized list itself. LoadConfig does not refresh it; only OnBeforeSerialize
    /// or deserialization does.
    /// </summary>
    public List<GirlConfig> ConfigList {get {return _configList;}}
}
