// Stand-in for the game server's account and character store: kept in memory for one run. An account is
// made by its first login (with that password); a character belongs to an account on one server, and its
// name is unique on that server. It knows which players are online and on which connection.
using System;
using System.Collections.Generic;

public class GameServerAccount
{
    public long accountId;
    public string name;
    public string password;
    public bool banned; // by the operators: its logins are refused
    public Dictionary<int, GameServerPlayer> players = new Dictionary<int, GameServerPlayer>(); // by server id
}

public class GameServerPlayer
{
    public long accountId;
    public int serverId;
    public long playerId;
    public string name;
    public int level;
    public int exp;
    public int vipLevel;
    public int charge;
    public int gold;
    public int soul;
    public int health;
    public int ichigoCurrency;
    public int butterflyCount;
    public int contribution; // to the gang
    public long createTime; // ms since 1970
    public int puyuanShoppingTimes; // purchases in the Puyuan shop
    public int rankPoint; // the ranking shop's currency
    public int rankAwardPoint; // ranking points settled at midnight, not yet taken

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

    /// <summary>Sets one attribute of the record (those that ToBaseInfo carries).</summary>
    public void SetAttribute(PlayerAttributeType type, int value)
    {
        switch (type)
        {
            case PlayerAttributeType.Level: level = value; break;
            case PlayerAttributeType.Exp: exp = value; break;
            case PlayerAttributeType.Gold: gold = value; break;
            case PlayerAttributeType.Soul: soul = value; break;
            case PlayerAttributeType.Health: health = value; break;
            case PlayerAttributeType.Butterfly: butterflyCount = value; break;
            case PlayerAttributeType.VipLevel: vipLevel = value; break;
            case PlayerAttributeType.ChargeSoul: charge = value; break;
            case PlayerAttributeType.IchigoCurrency: ichigoCurrency = value; break;
            case PlayerAttributeType.Contribution: contribution = value; break;
            case PlayerAttributeType.RankPoint: rankPoint = value; break;
        }
    }

    /// <summary>One attribute of the record (those that SetAttribute sets), 0 for the others.</summary>
    public int GetAttribute(PlayerAttributeType type)
    {
        switch (type)
        {
            case PlayerAttributeType.Level: return level;
            case PlayerAttributeType.Exp: return exp;
            case PlayerAttributeType.Gold: return gold;
            case PlayerAttributeType.Soul: return soul;
            case PlayerAttributeType.Health: return health;
            case PlayerAttributeType.Butterfly: return butterflyCount;
            case PlayerAttributeType.VipLevel: return vipLevel;
            case PlayerAttributeType.ChargeSoul: return charge;
            case PlayerAttributeType.IchigoCurrency: return ichigoCurrency;
            case PlayerAttributeType.Contribution: return contribution;
            case PlayerAttributeType.RankPoint: return rankPoint;
            default: return 0;
        }
    }

    /// <summary>The player's own record as ResPlayerBaseInfoMessage carries it.</summary>
    public PlayerBaseInfo ToBaseInfo()
    {
        PlayerBaseInfo info = new PlayerBaseInfo();
        info.AccountId = accountId;
        info.ServerId = serverId;
        info.PlayerId = playerId;
        info.PlayerName = name;
        info.PlayerLevel = level;
        info.Exp = exp;
        info.VipLevel = vipLevel;
        info.Charge = charge;
        info.Gold = gold;
        info.Soul = soul;
        info.Health = health;
        info.IchigoCurrency = ichigoCurrency;
        info.ButterflyCount = butterflyCount;
        info.Contribution = contribution;
        info.RankPoint = rankPoint;
        return info;
    }
}

public partial class GameServerState
{
    // what a new character starts with
    public const int NewPlayerLevel = 1;
    public const int NewPlayerGold = 1000;
    public const int NewPlayerSoul = 100;
    public const int NewPlayerHealth = 60; // the first level's energy

    private readonly object _lock = new object();
    private List<int> _serverIds;
    private Dictionary<string, GameServerAccount> _accounts = new Dictionary<string, GameServerAccount>();
    private long _nextAccountId = 10001;
    private long _nextPlayerId = 1000001;
    private int _guestCount;
    private long _openTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
    private Random _random = new Random(); // the server's own draws (lottery, crush ...)
    private Dictionary<long, GameServerConnection> _online = new Dictionary<long, GameServerConnection>(); // by player id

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
            if (_maintenance)
            {
                return LoginResult.ServerNotOpen;
            }
            if (found.banned)
            {
                return LoginResult.BannedAccount;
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
            if (FindPlayer(serverId, name) != null)
            {
                return CreatePlayerResult.ExistName;
            }
            player = new GameServerPlayer();
            player.playerId = _nextPlayerId++;
            player.accountId = account.accountId;
            player.serverId = serverId;
            player.name = name;
            player.level = NewPlayerLevel;
            player.gold = NewPlayerGold;
            player.soul = NewPlayerSoul;
            player.health = NewPlayerHealth;
            player.createTime = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
            account.players.Add(serverId, player);
            return CreatePlayerResult.Success;
        }
    }

    /// <summary>The player plays on this connection from game start until it closes.</summary>
    public void SetOnline(GameServerPlayer player, GameServerConnection connection)
    {
        lock (_lock)
        {
            _online[player.playerId] = connection;
        }
    }

    public void SetOffline(GameServerPlayer player, GameServerConnection connection)
    {
        lock (_lock)
        {
            GameServerConnection current;
            if (_online.TryGetValue(player.playerId, out current) && current == connection)
            {
                _online.Remove(player.playerId);
            }
        }
    }

    /// <summary>The connection the player plays on, or null when offline.</summary>
    public GameServerConnection FindOnline(long playerId)
    {
        lock (_lock)
        {
            GameServerConnection connection;
            _online.TryGetValue(playerId, out connection);
            return connection;
        }
    }

    /// <summary>A player by id, on whichever server; null when none has it.</summary>
    public GameServerPlayer FindPlayerById(long playerId)
    {
        lock (_lock)
        {
            foreach (GameServerAccount account in _accounts.Values)
            {
                foreach (GameServerPlayer player in account.players.Values)
                {
                    if (player.playerId == playerId)
                    {
                        return player;
                    }
                }
            }
            return null;
        }
    }

    /// <summary>The players of a server, found by name; null when none has it.</summary>
    public GameServerPlayer FindPlayer(int serverId, string name)
    {
        lock (_lock)
        {
            foreach (GameServerAccount account in _accounts.Values)
            {
                GameServerPlayer player;
                if (account.players.TryGetValue(serverId, out player) && player.name == name)
                {
                    return player;
                }
            }
            return null;
        }
    }
}
