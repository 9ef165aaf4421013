/*
 * Serializable record of one compose recipe: an ID and the RewardItem array it needs, which
 * ParseSynthesisNeedItem fills from config text through ConfigLoader.
 */
using System;

using UnityEngine;



[Serializable]

public class ItemComposeConfig

{

	public ItemComposeConfig()

	{

	}



	public int ID

	{

		get { return _iD;}

		set { _iD = value;}

	}

	public RewardItem[] SynthesisNeedItem

	{

		get { return _synthesisNeedItem;}

		set { _synthesisNeedItem = value;}

	}

	[SerializeField]

	private int

		_iD;

	[SerializeField]

	private RewardItem[]

		_synthesisNeedItem;



	public void ParseSynthesisNeedItem(string text)

	{

		_synthesisNeedItem = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);

	}

}
