/// <summary>
/// 服务器列表中的一个游戏服 (登录服下发的 json, 见 ServerListInfo)
/// </summary>
public class ServerInfo {
    public int id;
    public string name;
    public int state;
    public string ip;
    public long port;
}
