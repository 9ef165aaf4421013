/*
 * Holds one fashion item row that links an item id to a character id, with the number of items
 * needed and two effect numbers. Every field is a plain int behind a get/set property, and there
 * is no parsing or lookup logic.
 */
using System;
using UnityEngine;

/// <summary>
/// 时装表
/// </summary>
[Serializable]
public class GirlFashionConfig
{
	[SerializeField]
	private int _itemID; ///<道具ID
	[SerializeField]
	private int _girl; ///<对应情人ID
	[SerializeField]
	private int _needNumber; ///<需要的数量
	[SerializeField]
	private int _effect; ///<时装获得效果
	[SerializeField]
	private int _assistEffect; ///<激活援助功能
	public int ItemID
	{
		get
        {
			return _itemID;
        }
		set
        {
			_itemID = value;
        }
	}

	public int Girl
	{
		get
        {
			return _girl;
        }
		set
        {
			_girl = value;
        }
	}

	public int NeedNumber
	{
		get
        {
			return _needNumber;
        }
		set
        {
			_needNumber = value;
        }
	}

	public int Effect
	{
		get
        {
			return _effect;
        }
		set
        {
			_effect = value;
        }
	}

	public int AssistEffect
	{
		get
        {
			return _assistEffect;
        }
		set
        {
			_assistEffect = value;
        }
	}
}
