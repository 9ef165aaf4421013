/// <summary>
/// 公会活动(BattleSystemType.GangActivity)
/// 出战的角色(FightingCharacter)改变时发出 OnFightCharacterChangeEvent; 登出时清空
/// </summary>
public class GangActivityMgr : GameSystem
{
    private int _fightingCharacter;

    public event Callback<int> OnFightCharacterChangeEvent; // 新的出战角色 id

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
            if (OnFightCharacterChangeEvent != null)
            {
                OnFightCharacterChangeEvent(_fightingCharacter);
            }
        }
    }

    public override void OnLogout()
    {
        _fightingCharacter = 0;
    }
}
