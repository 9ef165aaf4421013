/*
 * Configures the limited-time arena on top of the PvpModeMgr base. It supplies the unlock system,
 * the battle type and the open level from setting row 1, and turns the base class's info and
 * finish callbacks into its own events. The max-win, previous-max, reward and period values it
 * exposes are fields kept by the base class. The day's rule is the LimitArenaConfig row whose id
 * is the current period, and that rule decides which characters are valid.
 */
using System.Collections.Generic;

/// <summary>
/// 限时擂台：系统设置，玩家等级达到开放等级时解锁。
/// 连胜擂台：每天可以输 MaxLose 次(剩余次数)，CurMaxWinTimes 为历史最高连胜(提升时发出 OnMaxWinTimesChangedEvent)；
/// 当天的规则(服务器按日期从设置的规则中选出，LimitArenaConfig)决定可以预览的武将(ValidCharacterList)，规则改变时发出 OnLimitArenaRuleChangedEvent。
/// 每场胜利的奖励为 BattleRewards；战斗结算时发出 OnLimitArenaFinishedEvent，由 LimitArenaWinController 显示。
/// </summary>
public class LimitArenaMgr : PvpModeMgr
{
    public event Callback<bool> OnLimitArenaFinishedEvent;
    public event Callback OnMaxWinTimesChangedEvent;
    public event Callback OnLimitArenaRuleChangedEvent;

    private List<MopReward> _mopRewardList = new List<MopReward>();

    public static LimitArenaSetting GetLimitArenaSetting()
    {
        return Singleton<ConfigManager>.Instance.LimitArenaSetting.GetConfigById(1);
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.LimitArena; }
    }

    protected override int OpenLevel
    {
        // Read from setting row 1 each time it is asked for.
        get { return GetLimitArenaSetting().ActiveLevel; }
    }

    protected override BattleSystemType BattleType
    {
        get { return BattleSystemType.LimitArena; }
    }

    /// <summary>历史最高连胜</summary>
    public int CurMaxWinTimes
    {
        get { return _maxWinTimes; }
    }

    /// <summary>上次的历史最高连胜</summary>
    public int PreMaxWinTimes
    {
        get { return _preMaxWinTimes; }
    }

    /// <summary>上一场战斗的奖励</summary>
    public List<ItemInfo> BattleRewards
    {
        get { return _rewards; }
    }

    /// <summary>扫荡的每一场的奖励</summary>
    public List<MopReward> MopRewardList
    {
        get { return _mopRewardList; }
    }

    /// <summary>当天规则允许的武将：武将类型在规则(LimitArenaConfig)的类型中</summary>
    public List<int> ValidCharacterList
    {
        get
        {
            List<int> characters = new List<int>();
            ConfigManager configMgr = Singleton<ConfigManager>.Instance;
            // The period doubles as the rule's config id; with no matching row the list is empty.
            LimitArenaConfig rule = configMgr.LimitArenaConfig.GetConfigById(_period);
            if (rule == null)
            {
                return characters;
            }
            // A fresh list is built on every read, and characters come out in the order of the
            // character config list.
            List<int> types = new List<int>(rule.CharacterType);
            List<CharacterConfig> configs = configMgr.Character.ConfigList;
            for (int i = 0; i < configs.Count; i++)
            {
                if (types.Contains(configs[i].CharacterType))
                {
                    characters.Add(configs[i].Id);
                }
            }
            return characters;
        }
    }

    public override void OnLogout()
    {
        base.OnLogout();
        _mopRewardList.Clear();
    }

    protected override void OnInfoChanged(int prePeriod)
    {
        // The max-win event fires whenever the current max differs from the stored previous max.
        // The rule event fires only when the period differs from the value passed in by the base
        // class.
        if (_maxWinTimes != _preMaxWinTimes && OnMaxWinTimesChangedEvent != null)
        {
            OnMaxWinTimesChangedEvent();
        }
        if (_period != prePeriod && OnLimitArenaRuleChangedEvent != null)
        {
            OnLimitArenaRuleChangedEvent();
        }
    }

    protected override void OnFinished(bool isWin, int gain)
    {
        // The gain argument is not used here.
        if (OnLimitArenaFinishedEvent != null)
        {
            OnLimitArenaFinishedEvent(isWin);
        }
    }
}
