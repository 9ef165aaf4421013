/*
 * Stores ItemConfig records keyed by ItemID, filled by LoadConfig. GetConfigById and
 * FindConfigById differ only in the debug warning on a miss. The two serialization methods copy
 * records between the dictionary and the serialized list.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class ItemConfigs

{

	public ItemConfigs()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, ItemConfig>(path, "ItemID");

	}



	public ItemConfig GetConfigById(int id)

	{

		ItemConfig config = null;

		_configs.TryGetValue(id, out config);

		if (Global.DEBUG && null == config) Debug.LogWarning("Failed to find ItemConfig config for: " + id);

		return config;

	}



	public ItemConfig FindConfigById(int id)

	{

		ItemConfig config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, ItemConfig> Configs { get { return _configs; } }



	private Dictionary<int, ItemConfig>

		_configs;



	[SerializeField]

	private List<ItemConfig>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, ItemConfig>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			// Add throws on a repeated ItemID, so the serialized list must not hold two records
			// with the same id.
			_configs.Add(_configList[idx].ItemID, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<ItemConfig>();

		_configList.AddRange(_configs.Values);

	}

}
