/*
 * One destiny-fight row: an Id, a CharacterID, a MonsterID array, a Cost, a LevelNeed, a
 * RecommendFightAbility and a RevealItem array. Each field is serialized and sits behind a get/set
 * property with no checks, and the arrays are handed out by reference.
 */
using System;
using UnityEngine;

[Serializable]
public class DestinyFightConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _characterID;
    /// <summary>
    /// May be null or empty if the source gives none; the property guards against neither.
    /// </summary>
    [SerializeField]
    private int[] _monsterID;
    [SerializeField]
    private int _cost;
    [SerializeField]
    private int _levelNeed;
    [SerializeField]
    private int _recommendFightAbility;
    [SerializeField]
    private RevealItem[] _revealItem;

    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public int CharacterID
    {
        get
        {
            return _characterID;
        }
        set
        {
            _characterID = value;
        }
    }

    /// <summary>
    /// The setter replaces the array reference, while changes made through the getter alter this
    /// row's array in place.
    /// </summary>
    public int[] MonsterID
    {
        get
        {
            return _monsterID;
        }
        set
        {
            _monsterID = value;
        }
    }

    public int Cost
    {
        get
        {
            return _cost;
        }
        set
        {
            _cost = value;
        }
    }

    public int LevelNeed
    {
        get
        {
            return _levelNeed;
        }
        set
        {
            _levelNeed = value;
        }
    }

    public int RecommendFightAbility
    {
        get
        {
            return _recommendFightAbility;
        }
        set
        {
            _recommendFightAbility = value;
        }
    }

    public RevealItem[] RevealItem
    {
        get
        {
            return _revealItem;
        }
        set
        {
            _revealItem = value;
        }
    }
}
