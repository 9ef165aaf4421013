/*
 * Holds one timed challenge row: int Name and Desc values, a single RewardItem, an int LastMinute
 * and a TargetSystem, all behind plain get/set properties. ParseRewardItem and ParseTargetSystem
 * fill the two struct fields from text, both through ConfigLoader.ParseStruct.
 */
using UnityEngine;

[System.Serializable]
public class LimitTimeChallengeConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _name;

    [SerializeField]
    private int _desc;

    [SerializeField]
    private RewardItem _rewardItem;

    [SerializeField]
    private int _lastMinute;

    [SerializeField]
    private TargetSystem _targetSystem;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int Name
    {
        get { return _name; }
        set { _name = value; }
    }

    public int Desc
    {
        get { return _desc; }
        set { _desc = value; }
    }

    public RewardItem RewardItem
    {
        get { return _rewardItem; }
        set { _rewardItem = value; }
    }

    public int LastMinute
    {
        get { return _lastMinute; }
        set { _lastMinute = value; }
    }

    public TargetSystem TargetSystem
    {
        get { return _targetSystem; }
        set { _targetSystem = value; }
    }
    public void ParseRewardItem(string text) {
        _rewardItem = ConfigLoader.ParseStruct<RewardItem>(text);
    }

    /// <summary>
    /// Like ParseRewardItem, this reads a single struct rather than an array and overwrites any
    /// earlier value.
    /// </summary>
    public void ParseTargetSystem(string text)
    {
        _targetSystem = ConfigLoader.ParseStruct<TargetSystem>(text);
    }
}
