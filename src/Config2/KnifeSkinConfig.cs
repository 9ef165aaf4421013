/*
 * Serializable record of one knife skin, keyed by Id in KnifeSkinConfigs. It holds int fields and
 * two ItemNeed arrays, RewardItem and Buff, and declares no parse methods for them.
 */
using System;

using UnityEngine;



[Serializable]

public class KnifeSkinConfig

{

	public KnifeSkinConfig()

	{

	}



	public int Id

	{

		get { return _id;}

		set { _id = value;}

	}

	public int ResourceId

	{

		get { return _resourceId;}

		set { _resourceId = value;}

	}

	public int Name

	{

		get { return _name;}

		set { _name = value;}

	}

	public int Level

	{

		get { return _level;}

		set { _level = value;}

	}

	/// <summary>
	/// The property named RewardItem is of type ItemNeed[], not RewardItem. Its getter returns the
	/// stored array itself.
	/// </summary>
	public ItemNeed[] RewardItem

	{

		get { return _rewardItem;}

		set { _rewardItem = value;}

	}

	public int Deathskin

	{

		get { return _deathskin;}

		set { _deathskin = value;}

	}

	/// <summary>
	/// Buff reuses ItemNeed as its element type.
	/// </summary>
	public ItemNeed[] Buff

	{

		get { return _buff;}

		set { _buff = value;}

	}

	public int Txt

	{

		get { return _txt;}

		set { _txt = value;}

	}

	public int Modlespr

	{

		get { return _modlespr;}

		set { _modlespr = value;}

	}

	public int ModleNameSpr

	{

		get { return _modleNameSpr;}

		set { _modleNameSpr = value;}

	}

	[SerializeField]

	private int

		_id;

	[SerializeField]

	private int

		_resourceId;

	[SerializeField]

	private int

		_name;

	[SerializeField]

	private int

		_level;

	[SerializeField]

	private ItemNeed[]

		_rewardItem;

	[SerializeField]

	private int

		_deathskin;

	[SerializeField]

	private ItemNeed[]

		_buff;

	[SerializeField]

	private int

		_txt;

	[SerializeField]

	private int

		_modlespr;

	[SerializeField]

	private int

		_modleNameSpr;

}
