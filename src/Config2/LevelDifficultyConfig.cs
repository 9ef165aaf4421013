/*
 * Serializable record of one level-and-difficulty entry, keyed by Id in LevelDifficultyConfigs. It
 * holds costs, rewards, limits and text ids as ints. Four parse methods fill the reveal lists,
 * rank time and star conditions from config text, and GetStarIndex searches the star conditions
 * that ParseEvaluateStar sets.
 */
using System;

using UnityEngine;



[Serializable]

public class LevelDifficultyConfig

{

	public LevelDifficultyConfig()

	{

	}



	public int Id

	{

		get { return _id;}

		set { _id = value;}

	}

	public int Cost

	{

		get { return _cost;}

		set { _cost = value;}

	}



	public int PreLevelCost

	{

		get { return _preLevelCost; }

		set { _preLevelCost = value; }

	}

	public int Money

	{

		get { return _money;}

		set { _money = value;}

	}

	public int Exp

	{

		get { return _exp;}

		set { _exp = value;}

	}

	public int RandomReward

	{

		get { return _randomReward;}

		set { _randomReward = value;}

	}

	public int RankTime

	{

		get { return _rankTime; }

		set { _rankTime = value; }

	}

	/// <summary>
	/// Per-star conditions. An entry's position in the array is the star index that GetStarIndex
	/// returns.
	/// </summary>
	public EvaluateCondition[] EvaluateStar

	{

		get { return _evaluateStar;}

		set { _evaluateStar = value;}

	}

	public int[] RevealItem

	{

		get { return _revealItem;}

		set { _revealItem = value;}

	}

	public FirstRevealItem[] FirstRevealItem

	{

		get { return _firstRevealItem;}

		set { _firstRevealItem = value;}

	}

	public int MinAtk

	{

		get { return _minAtk;}

		set { _minAtk = value;}

	}

	public int TempCharacter

	{

		get { return _tempCharacter;}

		set { _tempCharacter = value;}

	}

	public int RecommendFightAbility

	{

		get { return _recommendFightAbility;}

		set { _recommendFightAbility = value;}

	}

	public int VictoryTargetTextID

	{

		get { return _victoryTargetTextID; }

		set { _victoryTargetTextID = value; }

	}

	[SerializeField]

	private int

		_id;

	[SerializeField]

	private int

		_cost;

	[SerializeField]

	private int

		_preLevelCost;

	[SerializeField]

	private int

		_money;

	[SerializeField]

	private int

		_exp;

	[SerializeField]

	private int

		_randomReward;

	[SerializeField]

	private int

		_rankTime;

	[SerializeField]

	private EvaluateCondition[]

		_evaluateStar;

	[SerializeField]

	private int[]

		_revealItem;

	[SerializeField]

	private FirstRevealItem[]

		_firstRevealItem;

	[SerializeField]

	private int

		_minAtk;

	[SerializeField]

	private int

		_tempCharacter;

	[SerializeField]

	private int

		_recommendFightAbility;

	[SerializeField]

	private int

		_victoryTargetTextID;



	/// <summary>
	/// Splits the text on ';' into ints, replacing the previous array.
	/// </summary>
	public void ParseRevealItem(string text)

	{

		_revealItem = ConfigLoader.Split(text, ';');

	}



	public void ParseFirstRevealItem(string text)

	{

		_firstRevealItem = ConfigLoader.ParseArrayOfStruct<FirstRevealItem>(text);

	}



	/// <summary>
	/// Rank time arrives as a single integer parsed by ConfigLoader.ParseInt.
	/// </summary>
	public void ParseRankTime(string text)

	{

		_rankTime = ConfigLoader.ParseInt(text);

	}

	/// <summary>
	/// Replaces the star condition array. GetStarIndex needs it set before use, since it reads its
	/// Length.
	/// </summary>
	public void ParseEvaluateStar(string text)

	{

		_evaluateStar = ConfigLoader.ParseArrayOfStruct<EvaluateCondition>(text);

	}



	/// <summary>
	/// Linear search for the first condition whose type equals starType. With conditions of types 3
	/// and 1, starType 1 gives index 1 and starType 2 gives -1.
	/// </summary>
	public int GetStarIndex(int starType)

	{

		for (int i = 0; i < _evaluateStar.Length; ++i)

		{

			if (starType == _evaluateStar[i].type)

			{

				return i;

			}

		}

		return -1;

	}

}
