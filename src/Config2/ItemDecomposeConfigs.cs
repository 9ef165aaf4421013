/*
 * Stores ItemDecomposeConfig records keyed by ID. LoadConfig fills the dictionary, the lookups
 * read it, and the serialization methods copy records between the dictionary and the serialized
 * list. GetItemDecomposeList hands out that list.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class ItemDecomposeConfigs

{

	public ItemDecomposeConfigs()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, ItemDecomposeConfig>(path, "ID");

	}



	public ItemDecomposeConfig GetConfigById(int id)

	{

		ItemDecomposeConfig config = null;

		_configs.TryGetValue(id, out config);

		if (Global.DEBUG && null == config) Debug.LogWarning("Failed to find ItemDecomposeConfig config for: " + id);

		return config;

	}



	public ItemDecomposeConfig FindConfigById(int id)

	{

		ItemDecomposeConfig config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, ItemDecomposeConfig> Configs { get { return _configs; } }



	private Dictionary<int, ItemDecomposeConfig>

		_configs;



	[SerializeField]

	private List<ItemDecomposeConfig>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, ItemDecomposeConfig>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			// A repeated ID makes Add throw.
			_configs.Add(_configList[idx].ID, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<ItemDecomposeConfig>();

		_configList.AddRange(_configs.Values);

	}



	/// <summary>
	/// Returns the list field by reference. LoadConfig does not write it, so it reflects only
	/// deserialized data or the last OnBeforeSerialize.
	/// </summary>
	public List<ItemDecomposeConfig> GetItemDecomposeList()

	{

		return _configList;

	}

}
