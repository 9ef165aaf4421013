/*
 * Holds LotteryCharacterConfig rows keyed by Id, with the usual LoadConfig, lookup and serialize
 * round trip, plus a second index keyed by each row's Item. The first GetConfigBySoulPiece call
 * builds that index lazily from whatever _configs holds at that moment. Nothing in this class
 * rebuilds it afterwards, so rows loaded later do not appear in it.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;

[System.Serializable]
public class LotteryCharacterConfigs
{
	private Dictionary<int, LotteryCharacterConfig> _configs;

	[SerializeField]
	private List<LotteryCharacterConfig> _configList;

	public void LoadConfig(string path)
	{
		_configs = ConfigLoader.Load<int, LotteryCharacterConfig>(path, "Id");
	}

	public LotteryCharacterConfig GetConfigById(int id)
	{
		LotteryCharacterConfig config = null;
		_configs.TryGetValue(id, out config);
		if (Global.DEBUG && config == null)
		{
			Debug.LogWarning("Failed to find LotteryCharacterConfig config for: " + id);
		}
		return config;
	}
	public LotteryCharacterConfig FindConfigById(int id)
	{
		LotteryCharacterConfig config = null;
		_configs.TryGetValue(id, out config);
		return config;
	}

	public Dictionary<int, LotteryCharacterConfig> Configs
	{
		get { return _configs; }
	}

	public void OnAfterDeserialize()
	{
		_configs = new Dictionary<int, LotteryCharacterConfig>();
		int count = _configList.Count;
		for (int i = 0; i < count; i++)
		{
			_configs.Add(_configList[i].Id, _configList[i]);
		}
	}

	public void OnBeforeSerialize()
	{
		_configList = new List<LotteryCharacterConfig>();
		_configList.AddRange(_configs.Values);
	}

	/// <summary>
	/// 道具转换表
	/// </summary>
	private Dictionary<int, LotteryCharacterConfig> _soulPieceLotteryDict;

	private void InitSoulPieceLotteryDic()
	{
		_soulPieceLotteryDict = new Dictionary<int, LotteryCharacterConfig>();
		foreach (var e in _configs.Values)
		{
			var itemId = e.Item;

			// check warning
			if (_soulPieceLotteryDict.ContainsKey(itemId))
			{
				if (Global.DEBUG)
				{
					Debug.LogWarning(string.Format("LotteryCharacterConfig : {0} item is repetition", itemId));
				}
				// On a repeated Item, the first row seen in _configs.Values keeps the slot and
				// later rows are skipped. For example, if rows 5 and 9 both have Item 200, then
				// 200 maps to whichever of them the enumeration yields first.
				continue;
			}
            _soulPieceLotteryDict.Add(itemId, e);
			
		}
	}

	/// <summary>
	/// Returns null when no row has that Item. The first call requires _configs to be filled
	/// already, because the index is built from it.
	/// </summary>
	public LotteryCharacterConfig GetConfigBySoulPiece(int itemId)
	{
		if (_soulPieceLotteryDict == null)
		{
			InitSoulPieceLotteryDic();
		}
		LotteryCharacterConfig config;
		if (_soulPieceLotteryDict.TryGetValue(itemId, out config))
		{
			return config;
		}
		return null;
	}
}
