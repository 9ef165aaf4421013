/*
 * Serializable record of one level, keyed by Id in LevelConfigs. Normal, Hard and Death hold the
 * per-difficulty ids that LevelConfigs.GetLevelDifficultId picks from. ParsePreCondition fills the
 * LevelPreCondition value from config text.
 */
using System;

using UnityEngine;



[Serializable]

public class LevelConfig

{

	public LevelConfig()

	{

	}



	public int Id

	{

		get { return _id;}

		set { _id = value;}

	}

	public int Serial

	{

		get { return _serial; }

		set { _serial = value; }

	}

	public int EnemyId

	{

		get { return _enemyId; }

		set { _enemyId = value; }

	}

	public int LevelName

	{

		get { return _levelName;}

		set { _levelName = value;}

	}

	/// <summary>
	/// Difficulty id for LevelDifficulty.Normal. In GetLevelDifficultId, Hard serves Elite and
	/// Death serves Bleach.
	/// </summary>
	public int Normal

	{

		get { return _normal;}

		set { _normal = value;}

	}

	public int Hard

	{

		get { return _hard;}

		set { _hard = value;}

	}

	public int Death

	{

		get { return _death;}

		set { _death = value;}

	}

	public int AssistCharacter

	{

		get { return _assistCharacter;}

		set { _assistCharacter = value;}

	}

	public LevelPreCondition PreCondition

	{

		get { return _preCondition;}

		set { _preCondition = value;}

	}

	public int Bonus

	{

		get { return _bonus;}

		set { _bonus = value;}

	}

	[SerializeField]

	private int

		_id;

	[SerializeField]

	private int

		_serial;

	[SerializeField]

	private int

		_enemyId;

	[SerializeField]

	private int

		_levelName;

	[SerializeField]

	private int

		_normal;

	[SerializeField]

	private int

		_hard;

	[SerializeField]

	private int

		_death;

	[SerializeField]

	private int

		_assistCharacter;

	[SerializeField]

	private LevelPreCondition

		_preCondition;

	[SerializeField]

	private int

		_bonus;



	/// <summary>
	/// Overwrites the whole precondition with the value that ConfigLoader parses from the text.
	/// </summary>
	public void ParsePreCondition(string text)

	{

		_preCondition = ConfigLoader.ParseStruct<LevelPreCondition>(text);

	}

}
