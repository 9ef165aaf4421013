/*
 * Holds one reward row keyed by StageId, with base and cycle RewardItem arrays. ParseBaseReward
 * and ParseCycleReward each replace their array by parsing a text cell through
 * ConfigLoader.ParseArrayOfStruct.
 */
using UnityEngine;

[System.Serializable]
public class MemoryRoadRewardConfig
{
    [SerializeField]
    private int _stageId;

    [SerializeField]
    private RewardItem[] _baseReward;

    [SerializeField]
    private RewardItem[] _cycleReward;

    /// <summary>
    /// StageId, not Id, is the value MemoryRoadRewardConfigs uses as its key and sorts by.
    /// </summary>
    public int StageId
    {
        get { return _stageId; }
        set { _stageId = value; }
    }

    public RewardItem[] BaseReward
    {
        get { return _baseReward; }
        set { _baseReward = value; }
    }

    public RewardItem[] CycleReward
    {
        get { return _cycleReward; }
        set { _cycleReward = value; }
    }

    public void ParseBaseReward(string text) {
        _baseReward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }

    public void ParseCycleReward(string text) {
        _cycleReward = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }
}
