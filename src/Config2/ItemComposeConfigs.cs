/*
 * Stores ItemComposeConfig records keyed by ID, loaded by LoadConfig and read by the id lookups.
 * The two serialization methods rebuild the dictionary from the serialized list or the list from
 * the dictionary, and GetItemComposeList exposes that list directly.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class ItemComposeConfigs

{

	public ItemComposeConfigs()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, ItemComposeConfig>(path, "ID");

	}



	public ItemComposeConfig GetConfigById(int id)

	{

		ItemComposeConfig config = null;

		_configs.TryGetValue(id, out config);

		if (Global.DEBUG && null == config) Debug.LogWarning("Failed to find ItemComposeConfig config for: " + id);

		return config;

	}



	public ItemComposeConfig FindConfigById(int id)

	{

		ItemComposeConfig config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, ItemComposeConfig> Configs { get { return _configs; } }



	private Dictionary<int, ItemComposeConfig>

		_configs;



	[SerializeField]

	private List<ItemComposeConfig>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, ItemComposeConfig>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			// Add throws if two list entries share an ID.
			_configs.Add(_configList[idx].ID, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<ItemComposeConfig>();

		_configList.AddRange(_configs.Values);

	}



	/// <summary>
	/// Returns the list field itself, not a copy. LoadConfig does not write it, so it holds only
	/// what deserialization or the last OnBeforeSerialize put there.
	/// </summary>
	public List<ItemComposeConfig> GetItemComposeList()

	{

		return _configList;

	}

}
