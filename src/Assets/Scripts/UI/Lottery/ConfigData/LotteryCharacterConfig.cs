/*
 * Holds one lottery character row: Id, Item, Ordinary and Discount ints, each in a serialized
 * field behind a plain get/set property. The class has no parse methods.
 */
using UnityEngine;

[System.Serializable]
public class LotteryCharacterConfig
{
	[SerializeField]
	private int _id;

	[SerializeField]
	private int _item;

	[SerializeField]
	private int _ordinary;

	[SerializeField]
	private int _discount;

	public int Id
	{
		get { return _id; }
		set { _id = value; }
	}

	public int Item
	{
		get { return _item; }
		set { _item = value; }
	}

	public int Ordinary
	{
		get { return _ordinary; }
		set { _ordinary = value; }
	}

	public int Discount
	{
		get { return _discount; }
		set { _discount = value; }
	}
}
