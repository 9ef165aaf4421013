/*
 * Keeps the last account and an ordered list of its roles on each server. UpdateLastPlayerInfo
 * moves or inserts the server's entry at the front.
 */
using System.Collections.Generic;

/// <summary>
/// 上次登录的账号和各服角色, 以 json 存于本地缓存 (Cache/LastAccountCache)
/// </summary>
public class AccountServerInfo {
    public string userId;
    public string password;
    public string channel;
    /// <summary> 最近登录的在前 </summary>
    public List<ServerPlayerShortInfo> lastServerList = new List<ServerPlayerShortInfo>();

    public void UpdateLastPlayerInfo(int serverId, long playerId, string playerName, int playerLevel) {
        ServerPlayerShortInfo info = null;
        // The search stops at the first entry with this serverId, which is taken out so it can be
        // reinserted at the front.
        for (int i = 0; i < lastServerList.Count; i++) {
            if (lastServerList[i].serverId == serverId) {
                info = lastServerList[i];
                lastServerList.RemoveAt(i);
                break;
            }
        }
        // A server with no entry yet gets a new one.
        if (info == null) {
            info = new ServerPlayerShortInfo();
            info.serverId = serverId;
        }
        info.roleId = playerId;
        info.roleName = playerName;
        info.roleLevel = playerLevel;
        // Example: with servers [3, 5, 7], logging into 5 gives [5, 3, 7], and a new server 9
        // gives [9, 5, 3, 7].
        lastServerList.Insert(0, info);
    }
}
