/*
 * Stores LevelDifficultyConfig records keyed by a combined id: the level id times 10, plus the
 * difficulty plus 1. The static helpers split such an id back into its level and difficulty, and
 * GetLevelDifficultyStr chooses one of two localized strings for a difficulty.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class LevelDifficultyConfigs

{

	public LevelDifficultyConfigs()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, LevelDifficultyConfig>(path, "Id");

	}



	public LevelDifficultyConfig GetConfigById(int id)

	{

		LevelDifficultyConfig config = null;

		_configs.TryGetValue(id, out config);

		if (Global.DEBUG && null == config) Debug.LogWarning("Failed to find LevelDifficultyConfig config for: " + id);

		return config;

	}



	public LevelDifficultyConfig FindConfigById(int id)

	{

		LevelDifficultyConfig config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, LevelDifficultyConfig> Configs { get { return _configs; } }



	private Dictionary<int, LevelDifficultyConfig>

		_configs;



	[SerializeField]

	private List<LevelDifficultyConfig>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, LevelDifficultyConfig>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			_configs.Add(_configList[idx].Id, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<LevelDifficultyConfig>();

		_configList.AddRange(_configs.Values);

	}



	public LevelDifficultyConfig GetLevelDifficutyConfig(int levelId, int difficulty)

	{

		// Level 305 at difficulty 1 gives 305 * 10 + 2 = 3052. GetLevelId and GetLevelDifficulty
		// undo this.
		int levelDifficutyID = levelId * 10 + (int)(difficulty + 1);

		return GetConfigById(levelDifficutyID);

	}



	public static LevelDifficulty GetLevelDifficulty(int levelDifficultyId)

	{

		LevelDifficulty bleach = LevelDifficulty.Bleach;

		LevelDifficulty normal = LevelDifficulty.Normal;



		// Takes the last digit minus one, so 3052 gives 1 and 3050 gives -1.
		LevelDifficulty result = (LevelDifficulty)(levelDifficultyId % 10 - 1);

		// Values outside the Normal to Bleach range, such as the -1 from a trailing 0, are
		// reported when Global.DEBUG is set and replaced with Normal.
		if (result < normal || result > bleach)

		{

			if (Global.DEBUG)

			{

				Debug.LogWarning(string.Format("invalid levelDifficultyId:{0}", levelDifficultyId));

			}

			result = normal;

		}



		return result;

	}



	public static int GetLevelId(int levelDifficultyId)

	{

		// Integer division drops the difficulty digit, so 3052 gives 305.
		return (int)levelDifficultyId / 10;

	}





	public static LevelDifficultyInfo GetLevelDifficultyInfo(int levelDifficultyId)

	{

		LevelDifficultyInfo info = new LevelDifficultyInfo()

		{

			levelId = GetLevelId(levelDifficultyId),

			difficulty = GetLevelDifficulty(levelDifficultyId)

		};



		return info;

	}



	public static string GetLevelDifficultyStr(LevelDifficulty difficulty)

	{

		// Normal has its own localized string, and every other difficulty shares the second one.
		if (difficulty == LevelDifficulty.Normal)

		{

			return LanUtil.GetLanStr(3806);

		}



		return LanUtil.GetLanStr(3807);

	}

}
