/*
 * Stores KnifeSkinConfig records keyed by Id, filled by LoadConfig. It also exposes the serialized
 * list through ConfigList, and the two serialization methods copy records between that list and
 * the dictionary.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class KnifeSkinConfigs

{

	public KnifeSkinConfigs()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, KnifeSkinConfig>(path, "Id");

	}



	/// <summary>
	/// Behaves the same as FindConfigById: it returns null for an unknown id and logs nothing.
	/// </summary>
	public KnifeSkinConfig GetConfigById(int id)

	{

		KnifeSkinConfig config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public KnifeSkinConfig FindConfigById(int id)

	{

		KnifeSkinConfig config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, KnifeSkinConfig> Configs { get { return _configs; } }



	/// <summary>
	/// Returns the list field itself, which LoadConfig does not update.
	/// </summary>
	public List<KnifeSkinConfig> ConfigList { get { return _configList; } }



	private Dictionary<int, KnifeSkinConfig>

		_configs;



	[SerializeField]

	private List<KnifeSkinConfig>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, KnifeSkinConfig>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			_configs.Add(_configList[idx].Id, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<KnifeSkinConfig>();

		_configList.AddRange(_configs.Values);

	}

}
