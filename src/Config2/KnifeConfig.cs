/*
 * Serializable record of one knife entry keyed by Id. It holds int settings, an ItemNeed array and
 * a CharacterAttributesMin value, and it declares no parse methods for its structured fields.
 */
using System;

using UnityEngine;



[Serializable]

public class KnifeConfig

{

	public KnifeConfig()

	{

	}



	public int Id

	{

		get { return _id;}

		set { _id = value;}

	}

	public int Texture

	{

		get { return _texture;}

		set { _texture = value;}

	}

	public int Ismax

	{

		get { return _ismax;}

		set { _ismax = value;}

	}

	/// <summary>
	/// The array reference is returned and stored as is, so callers share it with this record.
	/// </summary>
	public ItemNeed[] NeedItem

	{

		get { return _needItem;}

		set { _needItem = value;}

	}

	public CharacterAttributesMin Attributes

	{

		get { return _attributes;}

		set { _attributes = value;}

	}

	public int Frequency

	{

		get { return _frequency;}

		set { _frequency = value;}

	}

	public int InnerCD

	{

		get { return _innerCD;}

		set { _innerCD = value;}

	}

	[SerializeField]

	private int

		_id;

	[SerializeField]

	private int

		_texture;

	[SerializeField]

	private int

		_ismax;

	[SerializeField]

	private ItemNeed[]

		_needItem;

	[SerializeField]

	private CharacterAttributesMin

		_attributes;

	[SerializeField]

	private int

		_frequency;

	[SerializeField]

	private int

		_innerCD;

}
