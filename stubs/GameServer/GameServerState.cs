// Stand-in for the game server's account and character store: kept in memory for one run. An account is
// made by its first login (with that password); a character belongs to an account on one server, and its
// name is unique on that server.
using System;
using System.Collections.Generic;

public class GameServerAccount
{
    public long accountId;
    public string name;
    public string password;
    public Dictionary<int, GameServerPlayer> players = new Dictionary<int, GameServerPlayer>(); // by server id
}

public class GameServerPlayer
{
    public long playerId;
    public string name;
    public int level;
    public long createTime; // ms since 1970

    /// <summary>The player as ResPlayerSyncMessage carries it.</summary>
    public PlayerSyncInfo ToSyncInfo()
    {
        PlayerSyncInfo info = new PlayerSyncInfo();
        info.PlayerId = playerId;
        info.PlayerName = name;
        info.PlayerLevel = level;
        info.OfflineTime = -1; // online
        return info;
    }
}

public class GameServerState
{
    private readonly object _lock = new object();
    private List<int> _serverIds;
    private Dictionary<string, GameServerAccount> _accounts = new Dictionary<string, GameServerAccount>();
    private long _nextAccountId = 10001;
    private long _nextPlayerId = 1000001;
    private int _guestCount;
    private long _openTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();

    public GameServerState(List<int> serverIds)
    {
        _serverIds = serverIds;
    }

    /// <summary>When the servers opened (ms since 1970): ResServerInfoMessage.ServerOpenTime.</summary>
    public long OpenTime
    {
        get { return _openTime; }
    }

    public LoginResult Login(int serverId, string name, string password, out GameServerAccount account)
    {
        lock (_lock)
        {
            account = null;
            if (!_serverIds.Contains(serverId))
            {
                return LoginResult.ServerNotOpen;
            }
            if (string.IsNullOrEmpty(name))
            {
                return LoginResult.AccountOrPasswordInvalid;
            }
            password = password ?? string.Empty;
            GameServerAccount found;
            if (!_accounts.TryGetValue(name, out found))
            {
                found = new GameServerAccount();
                found.accountId = _nextAccountId++;
                found.name = name;
                found.password = password;
                _accounts.Add(name, found);
            }
            else if (found.password != password)
            {
                return LoginResult.AccountOrPasswordInvalid;
            }
            account = found;
            return LoginResult.GameServerLoginSuccess;
        }
    }

    /// <summary>The server a guest lands on before choosing one.</summary>
    public int FirstServerId
    {
        get { return _serverIds[0]; }
    }

    /// <summary>A guest gets a new account without password.</summary>
    public GameServerAccount GuestLogin(int serverId)
    {
        lock (_lock)
        {
            string name;
            do
            {
                _guestCount++;
                name = "guest" + _guestCount;
            } while (_accounts.ContainsKey(name));
            GameServerAccount account;
            Login(serverId, name, string.Empty, out account);
            return account;
        }
    }

    public GameServerPlayer GetPlayer(GameServerAccount account, int serverId)
    {
        lock (_lock)
        {
            GameServerPlayer player;
            account.players.TryGetValue(serverId, out player);
            return player;
        }
    }

    public CreatePlayerResult CreatePlayer(GameServerAccount account, int serverId, string name, out GameServerPlayer player)
    {
        lock (_lock)
        {
            player = null;
            if (string.IsNullOrWhiteSpace(name))
            {
                return CreatePlayerResult.IllegalCharacter;
            }
            if (account.players.ContainsKey(serverId))
            {
                return CreatePlayerResult.UnknowError; // one character an account on a server
            }
            foreach (GameServerAccount other in _accounts.Values)
            {
                GameServerPlayer otherPlayer;
                if (other.players.TryGetValue(serverId, out otherPlayer) && otherPlayer.name == name)
                {
                    return CreatePlayerResult.ExistName;
                }
            }
            player = new GameServerPlayer();
            player.playerId = _nextPlayerId++;
            player.name = name;
            player.level = 1;
            player.createTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            account.players.Add(serverId, player);
            return CreatePlayerResult.Success;
        }
    }
}
