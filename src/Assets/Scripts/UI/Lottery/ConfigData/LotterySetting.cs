/*
 * Holds one lottery setting row keyed by ConfigId rather than Id. Besides ConfigId, it has ten int
 * values for the copper, silver and gold boxes, NeedLevel and GoldBoxSpecialCharacter, plus five
 * int arrays, each behind a plain get/set property. Only the copper, silver and gold box lists
 * have Parse methods. These fill the arrays from text through ConfigLoader.Split with ';' as the
 * separator.
 */
using UnityEngine;

[System.Serializable]
public class LotterySetting
{
	/// <summary>
	/// LotterySettings uses this field as the dictionary key both when loading and when rebuilding
	/// from its list, so it must be unique across rows.
	/// </summary>
	[SerializeField]
	private int _configId;

	[SerializeField]
	private int _copperBoxFreeTimes;

	[SerializeField]
	private int _copperBoxInterval;

	[SerializeField]
	private int _needLevel;

	[SerializeField]
	private int _copperBoxMoneyCost;

	[SerializeField]
	private int _copperBoxTenTimesCost;

	[SerializeField]
	private int _silverBoxInterval;
	
	[SerializeField]
	private int _silverBoxSoulCost;
	
	[SerializeField]
	private int _silverBoxTenTimesCost;

	[SerializeField]
	private int _goldBoxSoulCost;
	
	[SerializeField]
	private int[] _copperBoxCharacterList;

	[SerializeField]
	private int[] _silverBoxCharacterList;

	[SerializeField]
	private int[] _goldBoxCharacterList;

	[SerializeField]
	private int _goldBoxSpecialCharacter;

	/// <summary>
	/// CaptainCharacterList and SuperCaptainCharacterList have no Parse method in this class, so
	/// they are set only through their setters or through serialization.
	/// </summary>
	[SerializeField]
	private int[] _captainCharacterList;

	[SerializeField]
	private int[] _superCaptainCharacterList;

	public int ConfigId
	{
		get { return _configId; }
		set { _configId = value; }
	}

	public int CopperBoxFreeTimes
	{
		get { return _copperBoxFreeTimes; }
		set { _copperBoxFreeTimes = value; }
	}

	public int CopperBoxInterval
	{
		get { return _copperBoxInterval; }
		set { _copperBoxInterval = value; }
	}

	public int NeedLevel
	{
		get { return _needLevel; }
		set { _needLevel = value; }
	}

	public int CopperBoxMoneyCost
	{
		get { return _copperBoxMoneyCost; }
		set { _copperBoxMoneyCost = value; }
	}

	public int CopperBoxTenTimesCost
	{
		get { return _copperBoxTenTimesCost; }
		set { _copperBoxTenTimesCost = value; }
	}

	public int SilverBoxInterval
	{
		get { return _silverBoxInterval; }
		set { _silverBoxInterval = value; }
	}

	public int SilverBoxSoulCost
	{
		get { return _silverBoxSoulCost; }
		set { _silverBoxSoulCost = value; }
	}

	public int SilverBoxTenTimesCost
	{
		get { return _silverBoxTenTimesCost; }
		set { _silverBoxTenTimesCost = value; }
	}

	public int GoldBoxSoulCost
	{
		get { return _goldBoxSoulCost; }
		set { _goldBoxSoulCost = value; }
	}

	public int[] CopperBoxCharacterList
	{
		get { return _copperBoxCharacterList; }
		set { _copperBoxCharacterList = value; }
	}

	public int[] SilverBoxCharacterList
	{
		get { return _silverBoxCharacterList; }
		set { _silverBoxCharacterList = value; }
	}

	public int[] GoldBoxCharacterList
	{
		get { return _goldBoxCharacterList; }
		set { _goldBoxCharacterList = value; }
	}

	public int GoldBoxSpecialCharacter
	{
		get { return _goldBoxSpecialCharacter; }
		set { _goldBoxSpecialCharacter = value; }
	}

	public int[] CaptainCharacterList
	{
		get { return _captainCharacterList; }
		set { _captainCharacterList = value; }
	}

	public int[] SuperCaptainCharacterList
	{
		get { return _superCaptainCharacterList; }
		set { _superCaptainCharacterList = value; }
	}

	/// <summary>
	/// Each of the three list parsers overwrites its array with ConfigLoader.Split's result, using
	/// ';' as the separator, and discards any earlier array.
	/// </summary>
	public void ParseCopperBoxCharacterList(string text)
	{
		_copperBoxCharacterList = ConfigLoader.Split(text, ';');
	}

	public void ParseSilverBoxCharacterList(string text)
	{
		_silverBoxCharacterList = ConfigLoader.Split(text, ';');
	}

	public void ParseGoldBoxCharacterList(string text)
	{
		_goldBoxCharacterList = ConfigLoader.Split(text, ';');
	}
}
