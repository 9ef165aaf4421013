// Stand-in for the game server's notices that end a game (ResCloseGameServerMessage, as LoginManager reads it): an account
// that starts the game again elsewhere (the first connection is told AccountConflicting), the operators' maintenance (every
// player online is told CloseServer, and logins are refused until it ends) and their ban of an account (told BannedAccount,
// its logins refused). A connection told so no longer plays: the client logs out on the notice's alert.
using System.Collections.Generic;

public partial class GameServerState
{
    private bool _maintenance;

    /// <summary>While true, logins are refused (ServerNotOpen).</summary>
    public bool Maintenance
    {
        get { return _maintenance; }
    }

    /// <summary>The operators start or end a maintenance: when it starts, every player online is told and no longer plays.</summary>
    public void SetMaintenance(bool maintenance)
    {
        List<GameServerConnection> online;
        lock (_lock)
        {
            _maintenance = maintenance;
            online = new List<GameServerConnection>(maintenance ? _online.Values : new GameServerConnection[0]);
        }
        foreach (GameServerConnection connection in online)
        {
            connection.CloseGame(CloseGameServerResult.CloseServer);
        }
    }

    /// <summary>The operators ban the player's account: its logins are refused (BannedAccount); online, he is told and no longer plays.</summary>
    public void Ban(GameServerPlayer player)
    {
        lock (_lock)
        {
            foreach (GameServerAccount account in _accounts.Values)
            {
                if (account.accountId == player.accountId)
                {
                    account.banned = true;
                }
            }
        }
        GameServerConnection connection = FindOnline(player.playerId);
        if (connection != null)
        {
            connection.CloseGame(CloseGameServerResult.BannedAccount);
        }
    }
}

public partial class GameServer
{
    /// <summary>The operators' maintenance: starting it tells every player online the server closed (they log out) and refuses
    /// logins until it ends.</summary>
    public void SetMaintenance(bool maintenance)
    {
        _state.SetMaintenance(maintenance);
    }

    /// <summary>The operators ban the account of the player of that name on the server.</summary>
    public void Ban(int serverId, string playerName)
    {
        _state.Ban(_state.FindPlayer(serverId, playerName));
    }
}

public partial class GameServerConnection
{
    private bool _closed; // told its game ended: it plays no more

    /// <summary>Tells the client its game ended, for the reason given; the player goes offline here.</summary>
    public void CloseGame(CloseGameServerResult reason)
    {
        ResCloseGameServerMessage notice = new ResCloseGameServerMessage();
        notice.Type = (int)reason;
        Send(notice);
        _closed = true;
        _state.SetOffline(_player, this);
        StopFriends();
    }
}
