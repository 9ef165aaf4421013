/*
 * Holds one row of ranking reward data: an Id, a rank range from MinRank to MaxRank, and two point
 * amounts, one for fighting and one for level. Each property reads or writes its private field
 * directly with no checks, so nothing makes MinRank stay at or below MaxRank.
 */
using UnityEngine;

[System.Serializable]
public class RankingAward
{
    /// <summary>
    /// Unity saves these private fields by name, so renaming one drops the value stored under the
    /// old name.
    /// </summary>
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _minRank;

    [SerializeField]
    private int _maxRank;

    [SerializeField]
    private int _fightingRankingPoint;

    [SerializeField]
    private int _levelRankingPoint;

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

    public int FightingRankingPoint
    {
        get
        {
            return _fightingRankingPoint;
        }
        set
        {
            _fightingRankingPoint = value;
        }
    }

    public int LevelRankingPoint
    {
        get
        {
            return _levelRankingPoint;
        }
        set
        {
            _levelRankingPoint = value;
        }
    }
}
