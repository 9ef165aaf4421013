/*
 * Holds one achievement's data row and its completion condition. The plain integer fields are read
 * and written through properties. The condition, reward and target-system fields are filled from
 * text by the Parse methods through ConfigLoader. AchievementCondition.GetTargetCount gives the
 * number a progress count must reach, and it treats compare types 0 and -1 as needing a single
 * occurrence.
 */
using System;
using UnityEngine;

[System.Serializable]
public class AchievementCondition
{
    public int type;
    public int count;
    public int compareType;

    public int GetTargetCount()
    {
        // For compare types 0 and -1 the target is fixed at 1 whatever count holds: compareType 0
        // with count 50 returns 1, while compareType 1 with count 50 returns 50.
        if(compareType == 0 || compareType == -1)
            return 1;

        return count;
    }
}

[System.Serializable]
public class AchievementConfig
{
    /// <summary>
    /// AchievementConfigs keys its dictionary on this through the "Id" property name given to
    /// ConfigLoader.Load and in OnAfterDeserialize, so each row needs a distinct value.
    /// </summary>
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _name;
    [SerializeField]
    private int _desc;
    [SerializeField]
    private int _icon; 
    [SerializeField]
    private int _difficulty;
    [SerializeField]
    private AchievementCondition _condition;
    [SerializeField]
    private RewardItem _rewardItem;
    /// <summary>
    /// Zero means no prerequisite. AchievementConfigs.InitNeedAchievementDic skips zero and
    /// otherwise uses this value as a dictionary key mapped to this row's Id. Each nonzero value
    /// must therefore be unique across the list, or the Add call throws.
    /// </summary>
    [SerializeField]
    private int _needAchievement;
    [SerializeField]
    private TargetSystem _targetSystem;
    [SerializeField]
    private int _group;

    /// <summary>
    /// Replaces the condition with a new object parsed from text, using ConfigLoader.Parse. The
    /// reward and target-system parsers use ParseStruct instead.
    /// </summary>
    public void ParseCondition(string text)
    {
        _condition = ConfigLoader.Parse<AchievementCondition>(text);
    }

    public void ParseRewardItem(string text)
    {
        _rewardItem = ConfigLoader.ParseStruct<RewardItem>(text);
    }

    public void ParseTargetSystem(string text)
    {
        _targetSystem = ConfigLoader.ParseStruct<TargetSystem>(text);
    }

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

    public int Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }
    
    public int Desc
    {
        get
        {
            return _desc;
        }
        set
        {
            _desc = value;
        }
    }
    
    public int Icon
    {
        get
        {
            return _icon;
        }
        set
        {
            _icon = value;
        }
    }
    
    public int Difficulty
    {
        get
        {
            return _difficulty;
        }
        set
        {
            _difficulty = value;
        }
    }

    public AchievementCondition Condition
    {
        get
        {
            return _condition;
        }
        set
        {
            _condition = value;
        }
    }

    public RewardItem RewardItem
    {
        get
        {
            return _rewardItem;
        }
        set
        {
            _rewardItem = value;
        }
    }

    public int NeedAchievement
    {
        get
        {
            return _needAchievement;
        }
        set
        {
            _needAchievement = value;
        }
    }

    public TargetSystem TargetSystem
    {
        get
        {
            return _targetSystem;
        }
        set
        {
            _targetSystem = value;
        }
    }

    public int Group
    {
        get
        {
            return _group;
        }
        set
        {
            _group = value;
        }
    }
}
