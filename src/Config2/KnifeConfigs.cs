/*
 * Holds knife configs keyed by Id in a dictionary, with a parallel list that Unity can serialize.
 * LoadConfig or OnAfterDeserialize builds the dictionary, and OnBeforeSerialize rebuilds the list
 * from it. The first, last and stage queries read the list by position.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class KnifeConfigs

{

	public KnifeConfigs()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, KnifeConfig>(path, "Id");
		_configList = new List<KnifeConfig>(_configs.Values);

	}



	public KnifeConfig GetConfigById(int id)

	{

		KnifeConfig config = null;

		// TryGetValue leaves config null when the id is absent, so callers get null.
		_configs.TryGetValue(id, out config);

		return config;

	}



	public KnifeConfig FindConfigById(int id)

	{

		KnifeConfig config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, KnifeConfig> Configs { get { return _configs; } }



	private Dictionary<int, KnifeConfig>

		_configs;



	[SerializeField]

	private List<KnifeConfig>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, KnifeConfig>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			// Add throws if two list entries share an Id.
			_configs.Add(_configList[idx].Id, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<KnifeConfig>();

		_configList.AddRange(_configs.Values);

	}



	public bool IsLast(int id)

	{

		// Compares against the list's final entry, so an empty list throws.
		return id == _configList[_configList.Count-1].Id;

	}



	public int FirstId

	{

		get { return _configList[0].Id; }

	}



	public int MaxStage

	{

		// Integer division, so a last Id of 305 gives stage 3.
		get { return _configList[_configList.Count-1].Id / 100; }

	}

}
