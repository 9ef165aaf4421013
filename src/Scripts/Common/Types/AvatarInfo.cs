/// <summary>
/// 结算界面上显示的出战角色头像
/// </summary>
public class AvatarInfo {
    public int characterId;
    public int characterStage;
}
