/*
 * Exam reward row: an ID (capitalised, backed by _iD), an Integral value and an array of
 * RewardItem entries, each a serialized private field behind a get/set property.
 */
using System;
using UnityEngine;

[Serializable]
public class ExamRewardConfig
{
    [SerializeField]
    private int _iD;
    [SerializeField]
    private int _integral;
    [SerializeField]
    private RewardItem[] _reward;

    public int ID
    {
        get
        {
            return _iD;
        }
        set
        {
            _iD = value;
        }
    }

    public int Integral
    {
        get
        {
            return _integral;
        }
        set
        {
            _integral = value;
        }
    }

    public RewardItem[] Reward
    {
        get
        {
            return _reward;
        }
        set
        {
            _reward = value;
        }
    }
}
