/*
 * Maps each gang log type to a title number and a description number, kept in a table keyed by
 * GangLogType. GangLogConfigs fills the table from a path through ConfigLoader.Load or from its
 * serialized list through OnAfterDeserialize. Its lookups return null for an unknown type.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮派日志表
/// </summary>
[Serializable]
public class GangLogConfig
{
	[SerializeField]
	private int _gangLogType; ///<帮派日志类型
	[SerializeField]
	private int _titleID; ///<标题
	[SerializeField]
	private int _descID; ///<内容
	public int GangLogType
	{
		get
        {
			return _gangLogType;
        }
		set
        {
			_gangLogType = value;
        }
	}

	public int TitleID
	{
		get
        {
			return _titleID;
        }
		set
        {
			_titleID = value;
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
}

[Serializable]
public class GangLogConfigs
{
    private Dictionary<int, GangLogConfig> _configs;
    public void LoadConfig(string path)
    {
		_configs = ConfigLoader.Load<int, GangLogConfig>(path, "GangLogType");
    }

    /// <summary>
    /// Logs a warning for a missing type only when Global.DEBUG is true; otherwise it behaves like
    /// FindConfigById.
    /// </summary>
    public GangLogConfig GetConfigById(int id)
    {
        GangLogConfig ret = null;
        _configs.TryGetValue(id, out ret);

        if (Global.DEBUG && ret == null)
        {
            Debug.LogWarning("Failed to find GangLogConfig config for: " + id);
        }

        return ret;
    }

    public GangLogConfig FindConfigById(int id)
    {
        GangLogConfig ret = null;
        _configs.TryGetValue(id, out ret);

        return ret;
    }


    public Dictionary<int, GangLogConfig> Configs { get { return _configs; } }

    [SerializeField]
    private List<GangLogConfig> _configList;

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangLogConfig>();

        for (int i = 0; i < _configList.Count; ++i)
        {
            // A log type listed twice makes Add throw.
            _configs.Add(_configList[i].GangLogType, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Creates a new list on each call, so the previous list object is not reused.
        _configList = new List<GangLogConfig>();
        _configList.AddRange(_configs.Values);
    }
}
