/*
 * A row for a previously played character. It fills an embedded ServerInfoItem by looking up the
 * server id through LoginManager, and shows the character's level and name.
 */
using UnityEngine;

public class ServerPlayerItem : MonoBehaviour {
    public ServerInfoItem serverInfo;
    public UILabel playerLevelLab;
    public UILabel playerNameLab;
    
    void Awake()
    {
        if (serverInfo == null 
            || playerLevelLab == null
            || playerNameLab == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ServerPlayerItem bind error");
            }
            return;
        }
    }

    public void UpdateServerInfo(ServerPlayerShortInfo serverPlayerInfo)
    {
        // If the id is unknown, the lookup returns null and UpdateServerInfo keeps the row's old
        // server content.
        serverInfo.UpdateServerInfo(Singleton<LoginManager>.Instance.GetServerInfo(serverPlayerInfo.serverId));
        // The level is inserted into a localized format string.
        playerLevelLab.text = string.Format(LanUtil.GetLanStr(2419), serverPlayerInfo.roleLevel);
        playerNameLab.text = serverPlayerInfo.roleName;
    }
}
