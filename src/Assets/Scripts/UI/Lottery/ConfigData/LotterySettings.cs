/*
 * Indexes LotterySetting rows by ConfigId instead of Id, both in LoadConfig and in
 * OnAfterDeserialize. Otherwise it follows the same load, lookup and serialize round trip.
 * GetConfigById warns under Global.DEBUG on a miss, while FindConfigById returns null silently.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

[System.Serializable]
public class LotterySettings
{
	private Dictionary<int, LotterySetting> _configs;

	[SerializeField]
	private List<LotterySetting> _configList;

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, LotterySetting>(path, "ConfigId");
	}

	public LotterySetting GetConfigById(int id)
	{
		LotterySetting config = null;
		_configs.TryGetValue(id, out config);
		if (Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find LotterySetting config for: " + id);
		}
		return config;
	}
	
	public LotterySetting FindConfigById(int id)
	{
		LotterySetting config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}
	
	public Dictionary<int, LotterySetting> Configs
	{
		get { return _configs; }
	}

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, LotterySetting>();
		int count = _configList.Count;
		for (int i = 0; i < count; i++)
		{
			// Keying by ConfigId here matches the "ConfigId" name that LoadConfig passes, so both
			// paths index rows the same way.
			_configs.Add(_configList[i].ConfigId, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<LotterySetting>();
		_configList.AddRange(_configs.Values);
	}
}
