/*
 * Serializable row of two ints. ExceedGrowthConfigs uses Id as its lookup key, and both setters
 * store any value without checks.
 */
using System;
using UnityEngine;

[Serializable]
public class ExceedGrowthConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _growthLevelName;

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

    public int GrowthLevelName
    {
        get
        {
            return _growthLevelName;
        }
        set
        {
            _growthLevelName = value;
        }
    }
}
