using System.Collections.Generic;

/// <summary>
/// 服务器分组 (登录服下发的 json, 见 ServerListInfo)
/// </summary>
public class ServerGroupInfo {
    public int id;
    public string name;
    public int type;
    public List<ServerInfo> serverList = new List<ServerInfo>();
}
