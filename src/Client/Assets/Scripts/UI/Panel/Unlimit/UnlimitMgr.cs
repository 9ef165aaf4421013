/// <summary>
/// 无限挑战(BattleSystemType.Unlimit)
/// 出战的角色(FightingCharacter)改变时发出 FightCharacterChangedEvent; 登出时清空
/// </summary>
public class UnlimitMgr : GameSystem
{
    public static UnlimitFightSetting GetUnlimitFightSetting()
    {
        return Singleton<ConfigManager>.Instance.UnlimitFightSetting.GetConfigById(1);
    }

    private int _fightingCharacter;

    public event Callback<int> FightCharacterChangedEvent; // 新的出战角色 id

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
    }
}
