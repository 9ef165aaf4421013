/// <summary>
/// 当前登录的玩家：基础信息(PlayerInfo)。登出时清空。
/// </summary>
public class MainPlayer : GameSystem
{
    private PlayerBaseInfo _playerInfo = new PlayerBaseInfo();

    public event Callback<PlayerAttributeType, int> OnPlayerAttributeChangedEvent;

    public PlayerBaseInfo PlayerInfo
    {
        get { return _playerInfo; }
    }

    public override void OnLogout()
    {
        _playerInfo = new PlayerBaseInfo();
    }
}
