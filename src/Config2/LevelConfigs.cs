/*
 * Stores LevelConfig records keyed by Id and adds id arithmetic: a difficulty id is the level id
 * times 10 plus a difficulty digit, and a level id divided by 100 gives its scene id. The static
 * checks look up scenes through the ConfigManager singleton. GetLevelDifficultId maps a level and
 * a difficulty to the stored id.
 */
using System.Collections.Generic;

using System;

using UnityEngine;



[Serializable]

public class LevelConfigs

{

	public LevelConfigs()

	{

	}



	public void LoadConfig(string path)

	{

		_configs = ConfigLoader.Load<int, LevelConfig>(path, "Id");

	}



	public LevelConfig GetConfigById(int id)

	{

		LevelConfig config = null;

		_configs.TryGetValue(id, out config);

		if (Global.DEBUG && null == config) Debug.LogWarning("Failed to find LevelConfig config for: " + id);

		return config;

	}



	public LevelConfig FindConfigById(int id)

	{

		LevelConfig config = null;

		_configs.TryGetValue(id, out config);

		return config;

	}



	public Dictionary<int, LevelConfig> Configs { get { return _configs; } }



	private Dictionary<int, LevelConfig>

		_configs;



	[SerializeField]

	private List<LevelConfig>

		_configList;



	public void OnAfterDeserialize()

	{

		_configs = new Dictionary<int, LevelConfig>();



		for (int idx = 0; idx < _configList.Count; ++idx)

		{

			_configs.Add(_configList[idx].Id, _configList[idx]);

		}



	}



	public void OnBeforeSerialize()

	{

		_configList = new List<LevelConfig>();

		_configList.AddRange(_configs.Values);

	}



	public static int GetSceneIdByLevelId(int level)

	{

		// Integer division drops the last two digits. Level 305 gives scene 3, level 0 is treated
		// as scene 1, and level 50 gives 0.
		int iterm = level == 0 ? 1 : level / 100;

		return iterm;

	}



	public static LevelDifficulty GetDifficultByDifficultId(int difficultId)

	{

		// The last digit minus one is the difficulty. 3052 gives 1, while 3050 gives -1 and falls
		// back to Normal.
		int difficulty = difficultId % 10 - 1;

		if (difficulty < 0)

		{

			return LevelDifficulty.Normal;

		}

		return (LevelDifficulty)difficulty;

	}



	public static int GetLevelIdByDifficultId(int difficultId)

	{

		// Drops the difficulty digit, so 3052 gives level 305.
		return (int)(difficultId / 10);

	}



	public static bool IsLastLevel(int level)

	{

		SceneConfigs sceneConfigs = Singleton<ConfigManager>.Instance.Scene;

		int sceneId = GetSceneIdByLevelId(level);

		SceneConfig curSceneConfig = sceneConfigs.GetConfigById(sceneId);

		// True only when the level is its scene's last level and that scene is the last scene.
		if (curSceneConfig.GetLastLevel().Id == level && sceneId == sceneConfigs.GetLastScene().SceneId)

		{

			return true;

		}

		return false;

	}



	public static bool IsLastLevelOfScene(int level)

	{

		SceneConfigs sceneConfigs = Singleton<ConfigManager>.Instance.Scene;

		int sceneId = GetSceneIdByLevelId(level);

		SceneConfig curSceneConfig = sceneConfigs.GetConfigById(sceneId);

		if (curSceneConfig.GetLastLevel().Id == level)

		{

			return true;

		}

		return false;

	}



	public int GetLevelDifficultId(int levelId, LevelDifficulty difficultyType)

	{

		LevelConfig levelConfig = GetConfigById(levelId);

		if (null == levelConfig)

		{

			// Unknown levels yield 0, after GetConfigById has logged its debug warning.
			return 0;

		}

		// Starts at Normal, so any difficulty the switch does not list also returns the Normal id.
		int diffcultyId = levelConfig.Normal;

		switch (difficultyType)

		{

		case LevelDifficulty.Normal:

			diffcultyId = levelConfig.Normal;

			break;

		case LevelDifficulty.Elite:

			diffcultyId = levelConfig.Hard;

			break;

		case LevelDifficulty.Bleach:

			diffcultyId = levelConfig.Death;

			break;

		}

		return diffcultyId;

	}

}
