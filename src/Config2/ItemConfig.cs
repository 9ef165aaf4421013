/*
 * Serializable record of one item definition, keyed by ItemID in ItemConfigs. Most fields are
 * plain ints set by the loader or by the public setters. DropLink and Character are structured
 * values parsed from config text.
 */
using System;

using UnityEngine;



[Serializable]

public class ItemConfig

{

	public ItemConfig()

	{

	}



	public int ItemID

	{

		get { return _itemID;}

		set { _itemID = value;}

	}

	/// <summary>
	/// Stored as an int, not a string, like ItemDescribe below.
	/// </summary>
	public int ItemName

	{

		get { return _itemName;}

		set { _itemName = value;}

	}

	public int ItemType

	{

		get { return _itemType;}

		set { _itemType = value;}

	}

	public int ItemBaseType

	{

		get { return _itemBaseType;}

		set { _itemBaseType = value;}

	}

	public int Maxcount

	{

		get { return _maxcount;}

		set { _maxcount = value;}

	}

	public TargetSystem[] DropLink

	{

		get { return _dropLink;}

		set { _dropLink = value;}

	}

	public int ItemDescribe

	{

		get { return _itemDescribe;}

		set { _itemDescribe = value;}

	}

	public int ItemRank

	{

		get { return _itemRank;}

		set { _itemRank = value;}

	}

	public int Price

	{

		get { return _price;}

		set { _price = value;}

	}

	public StageUpNeed Character

	{

		get { return _character;}

		set { _character = value;}

	}

	[SerializeField]

	private int

		_itemID;

	[SerializeField]

	private int

		_itemName;

	[SerializeField]

	private int

		_itemType;

	[SerializeField]

	private int

		_itemBaseType;

	[SerializeField]

	private int

		_maxcount;

	[SerializeField]

	private TargetSystem[]

		_dropLink;

	[SerializeField]

	private int

		_itemDescribe;

	[SerializeField]

	private int

		_itemRank;

	[SerializeField]

	private int

		_price;

	[SerializeField]

	private StageUpNeed

		_character;



	/// <summary>
	/// Replaces the whole DropLink array with the TargetSystem entries that ConfigLoader parses
	/// from the text.
	/// </summary>
	public void ParseDropLink(string text)

	{

		_dropLink = ConfigLoader.ParseArrayOfStruct<TargetSystem>(text);

	}



	/// <summary>
	/// Parses a single StageUpNeed from the text, replacing the previous value.
	/// </summary>
	public void ParseCharacter(string text)

	{

		_character = ConfigLoader.ParseStruct<StageUpNeed>(text);

	}

}
