/*
 * Describes gang buildings as records of an id, a type and an icon number, collected in a table
 * keyed by BuildID. GangBuildConfigs loads the table through ConfigLoader or rebuilds it from its
 * serialized list, and returns null when a lookup by id misses.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 帮派建筑表
/// </summary>
[Serializable]
public class GangBuildConfig
{
	[SerializeField]
	private int _buildID; ///<配置ID
	[SerializeField]
	private int _type; ///<建筑类型
	[SerializeField]
	private int _icon; ///<显示图片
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

	public int Type
	{
		get
        {
			return _type;
        }
		set
        {
			_type = value;
        }
	}

	public int Icon
	{
		get
        {
			return _icon;
        }
		set
        {
			_icon = value;
        }
	}
}

[Serializable]
public class GangBuildConfigs
{
    private Dictionary<int, GangBuildConfig> _configs;
    public void LoadConfig(string path)
    {
		_configs = ConfigLoader.Load<int, GangBuildConfig>(path, "BuildID");
    }

    /// <summary>
    /// Same as FindConfigById, except that it logs a warning on a miss when Global.DEBUG is set.
    /// </summary>
    public GangBuildConfig GetConfigById(int id)
    {
        GangBuildConfig ret = null;
        _configs.TryGetValue(id, out ret);

        if (Global.DEBUG && ret == null)
        {
            Debug.LogWarning("Failed to find GangBuildConfig config for: " + id);
        }

        return ret;
    }

    public GangBuildConfig FindConfigById(int id)
    {
        GangBuildConfig ret = null;
        _configs.TryGetValue(id, out ret);

        return ret;
    }


    public Dictionary<int, GangBuildConfig> Configs { get { return _configs; } }

    [SerializeField]
    private List<GangBuildConfig> _configList;

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, GangBuildConfig>();

        for (int i = 0; i < _configList.Count; ++i)
        {
            // A repeated BuildID in the list makes Add throw and stops the rebuild part way
            // through.
            _configs.Add(_configList[i].BuildID, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<GangBuildConfig>();
        _configList.AddRange(_configs.Values);
    }

    /// <summary>
    /// Returns the serialized list itself, not the dictionary. LoadConfig leaves this list
    /// untouched, so after loading from a path it holds whatever the last deserialization or
    /// OnBeforeSerialize put there.
    /// </summary>
    public List<GangBuildConfig> GetGangBuildlList()
    {
        return _configList;
    }
}
