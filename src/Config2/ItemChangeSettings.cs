/*
 * Stores ItemChangeSetting records keyed by ConfigId. LoadConfig builds the dictionary through
 * ConfigLoader, and both lookups read it. OnBeforeSerialize copies the records from the dictionary
 * into the serialized list, and OnAfterDeserialize rebuilds the dictionary from that list.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class ItemChangeSettings
{

	public ItemChangeSettings()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, ItemChangeSetting>(path, "ConfigId");

	}



	public ItemChangeSetting GetConfigById(int id)

	{

		ItemChangeSetting config = null;

		_configs.TryGetValue(id, out config);

		if (Global.DEBUG && null == config) Debug.LogWarning("Failed to find ItemChangeSetting config for: " + id);

		return config;

	}



	/// <summary>
	/// Returns null for a missing id without the debug warning that GetConfigById logs.
	/// </summary>
	public ItemChangeSetting FindConfigById(int id)

	{

		ItemChangeSetting config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, ItemChangeSetting> Configs { get { return _configs; } }



	private Dictionary<int, ItemChangeSetting>

		_configs;



	[SerializeField]

	private List<ItemChangeSetting>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, ItemChangeSetting>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			// Add throws on a repeated ConfigId, so the serialized list must hold unique ids.
			_configs.Add(_configList[idx].ConfigId, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<ItemChangeSetting>();

		_configList.AddRange(_configs.Values);

	}

}
