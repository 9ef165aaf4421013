/*
 * Holds one reward row: an Id, two LimitArenaReward arrays behind plain get/set properties, and
 * two parse methods that replace an array with what ConfigLoader.ParseArrayOfStruct reads from a
 * text cell.
 */
using UnityEngine;

[System.Serializable]
public class LimitArenaRewardSetting
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private LimitArenaReward[] _battleReward;

    [SerializeField]
    private LimitArenaReward[] _winsReward;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public LimitArenaReward[] BattleReward
    {
        get { return _battleReward; }
        set { _battleReward = value; }
    }

    public LimitArenaReward[] WinsReward
    {
        get { return _winsReward; }
        set { _winsReward = value; }
    }

    public void ParseBattleReward(string text) {
        _battleReward = ConfigLoader.ParseArrayOfStruct<LimitArenaReward>(text);
    }

    /// <summary>
    /// Uses the same parser as the battle rewards but writes to the wins array, replacing any
    /// earlier array.
    /// </summary>
    public void ParseWinsReward(string text) {
        _winsReward = ConfigLoader.ParseArrayOfStruct<LimitArenaReward>(text);
    }
}
