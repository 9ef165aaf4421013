/*
 * Holds one memory road stage row of nine ints: Id, Scene, EnemyId, LevelName, BasePowerRatio,
 * Time, RecommendFightAbility, VictoryTargetTextID and IsBoss. Each sits in a serialized field
 * behind a plain get/set property. The class has no parse methods, so every value arrives through
 * the setters or through serialization.
 */
using UnityEngine;

[System.Serializable]
public class MemoryRoadStageConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _scene;

    [SerializeField]
    private int _enemyId;

    [SerializeField]
    private int _levelName;

    [SerializeField]
    private int _basePowerRatio;

    [SerializeField]
    private int _time;

    [SerializeField]
    private int _recommendFightAbility;

    [SerializeField]
    private int _victoryTargetTextID;

    /// <summary>
    /// Stored as an int rather than a bool, so callers compare it against a number. The class
    /// itself places no limit on its value.
    /// </summary>
    [SerializeField]
    private int _isBoss;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int Scene
    {
        get { return _scene; }
        set { _scene = value; }
    }

    public int EnemyId
    {
        get { return _enemyId; }
        set { _enemyId = value; }
    }

    public int LevelName
    {
        get { return _levelName; }
        set { _levelName = value; }
    }

    public int BasePowerRatio
    {
        get { return _basePowerRatio; }
        set { _basePowerRatio = value; }
    }

    public int Time
    {
        get { return _time; }
        set { _time = value; }
    }

    public int RecommendFightAbility
    {
        get { return _recommendFightAbility; }
        set { _recommendFightAbility = value; }
    }

    public int VictoryTargetTextID
    {
        get { return _victoryTargetTextID; }
        set { _victoryTargetTextID = value; }
    }

    public int IsBoss
    {
        get { return _isBoss; }
        set { _isBoss = value; }
    }
}
