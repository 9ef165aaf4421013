/*
 * Serializable data row for one advance-trial boss, exposing each integer field through a get/set
 * property. AdvanceTrialBossConfigs keeps these rows in a list and in a dictionary keyed by Id,
 * and loads them through ConfigLoader using the "Id" property name.
 */
using System;
using UnityEngine;

[Serializable]
public class AdvanceTrialBossConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _opponent;
    [SerializeField]
    private int _backId;
    [SerializeField]
    private int _levelName;
    [SerializeField]
    private int _time;
    [SerializeField]
    private int _activeCondition;
    [SerializeField]
    private int _maxLevel;
    
    /// <summary>
    /// AdvanceTrialBossConfigs depends on this property's name and uniqueness. Renaming it breaks
    /// the "Id" string passed to ConfigLoader.Load, and a duplicate value makes the Add in
    /// OnAfterDeserialize throw.
    /// </summary>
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
    
    public int Opponent
    {
        get
        {
            return _opponent;
        }
        set
        {
            _opponent = value;
        }
    }
    
    public int BackId
    {
        get
        {
            return _backId;
        }
        set
        {
            _backId = value;
        }
    }
    
    public int LevelName
    {
        get
        {
            return _levelName;
        }
        set
        {
            _levelName = value;
        }
    }
    
    public int Time
    {
        get
        {
            return _time;
        }
        set
        {
            _time = value;
        }
    }
    
    public int ActiveCondition
    {
        get
        {
            return _activeCondition;
        }
        set
        {
            _activeCondition = value;
        }
    }
    
    public int MaxLevel
    {
        get
        {
            return _maxLevel;
        }
        set
        {
            _maxLevel = value;
        }
    }
}
