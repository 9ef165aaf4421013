/*
 * Stores LevelSetting records keyed by ConfigId. LoadConfig fills the dictionary through
 * ConfigLoader, the lookups read it, and the two serialization methods copy records between the
 * dictionary and the serialized list.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class LevelSettings

{

	public LevelSettings()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, LevelSetting>(path, "ConfigId");

	}



	public LevelSetting GetConfigById(int id)

	{

		LevelSetting config = null;

		_configs.TryGetValue(id, out config);

		if (Global.DEBUG && null == config) Debug.LogWarning("Failed to find LevelSetting config for: " + id);

		return config;

	}



	/// <summary>
	/// Returns null on a miss without logging, unlike GetConfigById.
	/// </summary>
	public LevelSetting FindConfigById(int id)

	{

		LevelSetting config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, LevelSetting> Configs { get { return _configs; } }



	private Dictionary<int, LevelSetting>

		_configs;



	[SerializeField]

	private List<LevelSetting>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, LevelSetting>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			// Two settings with the same ConfigId make Add throw.
			_configs.Add(_configList[idx].ConfigId, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<LevelSetting>();

		_configList.AddRange(_configs.Values);

	}

}
