/*
 * Serializable record of one limit arena entry keyed by Id. It holds scene, title and time limit
 * ints, plus a CharacterType int array that ParseCharacterType fills by splitting config text on
 * ';'.
 */
using System;

using UnityEngine;



[Serializable]

public class LimitArenaConfig

{

	public LimitArenaConfig()

	{

	}



	public int Id

	{

		get { return _id;}

		set { _id = value;}

	}

	public int Scene

	{

		get { return _scene;}

		set { _scene = value;}

	}

	public int[] CharacterType

	{

		get { return _characterType;}

		set { _characterType = value;}

	}

	public int Title

	{

		get { return _title;}

		set { _title = value;}

	}

	public int TimeLimit

	{

		get { return _timeLimit;}

		set { _timeLimit = value;}

	}

	[SerializeField]

	private int

		_id;

	[SerializeField]

	private int

		_scene;

	[SerializeField]

	private int[]

		_characterType;

	[SerializeField]

	private int

		_title;

	[SerializeField]

	private int

		_timeLimit;



	/// <summary>
	/// Replaces the whole CharacterType array rather than appending to it.
	/// </summary>
	public void ParseCharacterType(string text)

	{

		_characterType = ConfigLoader.Split(text, ';');

	}

}
