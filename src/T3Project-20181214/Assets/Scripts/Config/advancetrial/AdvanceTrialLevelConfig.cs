/*
 * Data row for an advance-trial level, holding integer settings and a reward array that
 * ParseRewardItemId fills from text. AdvanceTrialLevelConfigs keys rows by Id. Its GetConfig maps
 * any level id to the row for the first id in that id's block of ten, so one row serves ten
 * consecutive levels.
 */
using System;
using UnityEngine;

[Serializable]
public class AdvanceTrialLevelConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _scene;
    [SerializeField]
    private int _basePowerRatio;
    [SerializeField]
    private int _time;
    [SerializeField]
    private int _recommendFightAbility;
    [SerializeField]
    private RewardItem[] _rewardItemId;
    [SerializeField]
    private int _rewardStars;
    [SerializeField]
    private int _victoryTargetTextID;

    /// <summary>
    /// Replaces the whole array with what ConfigLoader.ParseArrayOfStruct reads from the text.
    /// </summary>
    public void ParseRewardItemId(string text)
    {
        _rewardItemId = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }
    
    /// <summary>
    /// AdvanceTrialLevelConfigs.GetConfig reaches only ids of the form 10k+1. For id 17 it computes
    /// ((17-1)/10)*10+1 = 11, so rows with other ids are found only through GetConfigById or
    /// FindConfigById.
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
    
    public int Scene
    {
        get
        {
            return _scene;
        }
        set
        {
            _scene = value;
        }
    }
    
    public int BasePowerRatio
    {
        get
        {
            return _basePowerRatio;
        }
        set
        {
            _basePowerRatio = value;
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
    
    public RewardItem[] RewardItemId
    {
        get
        {
            return _rewardItemId;
        }
        set
        {
            _rewardItemId = value;
        }
    }
    
    public int RewardStars
    {
        get
        {
            return _rewardStars;
        }
        set
        {
            _rewardStars = value;
        }
    }
    
    public int VictoryTargetTextID
    {
        get
        {
            return _victoryTargetTextID;
        }
        set
        {
            _victoryTargetTextID = value;
        }
    }
}
