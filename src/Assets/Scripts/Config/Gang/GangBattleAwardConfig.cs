/*
 * Serializable row holding an Id, a MinRank and MaxRank pair, and two reward ints. Nothing here
 * checks that MinRank is at most MaxRank, or that the pairs of different rows do not overlap.
 * Setters store values unchanged, and GangBattleAwardConfigs indexes rows only by Id.
 */
using System;
using UnityEngine;

[Serializable]
public class GangBattleAwardConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _minRank;
    [SerializeField]
    private int _maxRank;
    [SerializeField]
    private int _gangContribution;
    [SerializeField]
    private int _gangPoint;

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

    public int MinRank
    {
        get
        {
            return _minRank;
        }
        set
        {
            _minRank = value;
        }
    }

    public int MaxRank
    {
        get
        {
            return _maxRank;
        }
        set
        {
            _maxRank = value;
        }
    }

    public int GangContribution
    {
        get
        {
            return _gangContribution;
        }
        set
        {
            _gangContribution = value;
        }
    }

    public int GangPoint
    {
        get
        {
            return _gangPoint;
        }
        set
        {
            _gangPoint = value;
        }
    }
}
