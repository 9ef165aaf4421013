/// <summary>
/// 进阶试炼(BattleSystemType.AdvanceTrial)
/// 出战的角色(FightingCharacter)改变时发出 FightCharacterChangedEvent; 剩余挑战次数改变时发出 LeftFightTimesChangedEvent; 登出时清空
/// </summary>
public class AdvanceTrialMgr : GameSystem
{
    private int _fightingCharacter;
    private int _curAdvanceTrialId; // 当前的试炼 id
    private int _leftFightTimes;

    public event Callback<int> FightCharacterChangedEvent; // 新的出战角色 id
    public event Callback LeftFightTimesChangedEvent;

    public static AdvanceTrialSetting GetAdvanceTrialSetting()
    {
        return Singleton<ConfigManager>.Instance.AdvanceTrialSetting.GetConfigById(1);
    }

    public static AdvanceTrialLevelConfig GetAdvanceTrialConfig(int advanceTrialId)
    {
        return Singleton<ConfigManager>.Instance.AdvanceTrialLevelConfig.GetConfigById(advanceTrialId);
    }

    public int CurAdvanceTrialId
    {
        get { return _curAdvanceTrialId; }
    }

    /// <summary>
    /// 剩余挑战次数
    /// </summary>
    public int LeftFightTimes
    {
        get { return _leftFightTimes; }
    }

    /// <summary>
    /// 出战的角色 id
    /// </summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            if (_fightingCharacter == value)
            {
                return;
            }
            _fightingCharacter = value;
            if (FightCharacterChangedEvent != null)
            {
                FightCharacterChangedEvent(_fightingCharacter);
            }
        }
    }

    public override void OnLogout()
    {
        _fightingCharacter = 0;
        _curAdvanceTrialId = 0;
        _leftFightTimes = 0;
    }
}
