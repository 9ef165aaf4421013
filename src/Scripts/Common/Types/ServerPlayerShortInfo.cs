/// <summary>
/// 账号在某个服上的角色简要信息 (登录服下发的 json, 也存于本地缓存)
/// </summary>
public class ServerPlayerShortInfo {
    public int serverId;
    public long roleId;
    public string roleName;
    public int roleLevel;
}
