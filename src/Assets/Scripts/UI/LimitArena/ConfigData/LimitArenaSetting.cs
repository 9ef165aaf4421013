/*
 * Holds one arena setting row: an Id, an activation level, a rule array, maximum wins and losses,
 * and an int array of refresh costs, each behind a plain get/set property. ParseRules fills the
 * rule array from a text cell through ConfigLoader.ParseArrayOfStruct. ParseRefreshCost fills the
 * cost array through ConfigLoader.Split with ';' as the separator.
 */
using UnityEngine;

[System.Serializable]
public class LimitArenaSetting
{
    [SerializeField]
    private int _id;

    /// <summary>
    /// 开放等级
    /// </summary>
    [SerializeField]
    private int _activeLevel;

    /// <summary>
    /// 规则
    /// </summary>
    [SerializeField]
    private LimitArenaRules[] _rules;

    /// <summary>
    /// 最大 胜场
    /// </summary>
    [SerializeField]
    private int _maxWin;

    /// <summary>
    /// 最大 击败数
    /// </summary>
    [SerializeField]
    private int _maxLose;

    /// <summary>
    /// 刷新消耗
    /// </summary>
    [SerializeField]
    private int[] _refreshCost;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    /// <summary>
    /// 开放等级
    /// </summary>
    public int ActiveLevel
    {
        get { return _activeLevel; }
        set { _activeLevel = value; }
    }

    public LimitArenaRules[] Rules
    {
        get { return _rules; }
        set { _rules = value; }
    }

    public int MaxWin
    {
        get { return _maxWin; }
        set { _maxWin = value; }
    }

    public int MaxLose
    {
        get { return _maxLose; }
        set { _maxLose = value; }
    }

    public int[] RefreshCost
    {
        get { return _refreshCost; }
        set { _refreshCost = value; }
    }

    public void ParseRules(string text) {
        _rules = ConfigLoader.ParseArrayOfStruct<LimitArenaRules>(text);
    }

    /// <summary>
    /// Replaces the whole array rather than appending to it, so a second call discards the result
    /// of the first.
    /// </summary>
    public void ParseRefreshCost(string text) {
        _refreshCost = ConfigLoader.Split(text, ';');
    }
}
