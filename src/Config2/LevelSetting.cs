/*
 * Serializable record of per-level sweep settings keyed by ConfigId. ParseStarString turns
 * semicolon-separated text into the StarString int array.
 */
using System;

using UnityEngine;



[Serializable]

public class LevelSetting

{

	public LevelSetting()

	{

	}



	public int ConfigId

	{

		get { return _configId;}

		set { _configId = value;}

	}

	public int SweepNeedItem

	{

		get { return _sweepNeedItem;}

		set { _sweepNeedItem = value;}

	}

	public int UnlockSweepLevel

	{

		get { return _unlockSweepLevel;}

		set { _unlockSweepLevel = value;}

	}

	public int SweepNeedSoul

	{

		get { return _sweepNeedSoul;}

		set { _sweepNeedSoul = value;}

	}

	/// <summary>
	/// Filled by ParseStarString. The array reference is shared with callers.
	/// </summary>
	public int[] StarString

	{

		get { return _starString;}

		set { _starString = value;}

	}

	[SerializeField]

	private int

		_configId;

	[SerializeField]

	private int

		_sweepNeedItem;

	[SerializeField]

	private int

		_unlockSweepLevel;

	[SerializeField]

	private int

		_sweepNeedSoul;

	[SerializeField]

	private int[]

		_starString;



	/// <summary>
	/// Splits the text on ';' through ConfigLoader.Split, replacing the whole array.
	/// </summary>
	public void ParseStarString(string text)

	{

		_starString = ConfigLoader.Split(text, ';');

	}

}
