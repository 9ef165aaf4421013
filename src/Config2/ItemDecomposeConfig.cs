/*
 * Serializable record of one decompose entry: an ID and the single RewardItem it yields, which
 * ParseDecompositionReceiveItem sets from config text through ConfigLoader's single-struct parser.
 */
using System;

using UnityEngine;



[Serializable]

public class ItemDecomposeConfig

{

	public ItemDecomposeConfig()

	{

	}



	public int ID

	{

		get { return _iD;}

		set { _iD = value;}

	}

	public RewardItem DecompositionReceiveItem

	{

		get { return _decompositionReceiveItem;}

		set { _decompositionReceiveItem = value;}

	}

	[SerializeField]

	private int

		_iD;

	[SerializeField]

	private RewardItem

		_decompositionReceiveItem;



	public void ParseDecompositionReceiveItem(string text)

	{

		_decompositionReceiveItem = ConfigLoader.ParseStruct<RewardItem>(text);

	}

}
