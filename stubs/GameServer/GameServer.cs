// Stand-in for the game's servers: the login server that hands out ServerList.txt over HTTP, and a game
// server answering the client's login on the game's socket. The player and the tests start it on the
// address and ports their settings give; accounts and characters live in memory for one run.
using System;
using System.Collections.Generic;
using System.Net;

/// <summary>
/// GameServer.Start(host, httpPort, socketPort) listens on host (port 0 picks a free port; HttpPort and
/// SocketPort tell the ports it got), Stop() ends it. The client's DebugMode.serverlistUrl is ServerListUrl.
/// </summary>
public partial class GameServer
{
    // The list's version is the one under review: clients of that version or newer see only the review
    // group. The stand-in has no review build, so its version stands above any client's.
    private const string ListVersion = "999.0.0";

    private string _host;
    private GameServerState _state;
    private GameServerSocket _socket;
    private GameServerHttp _http;
    private GameServerHttp _updateHttp;
    private List<ServerGroupInfo> _serverGroups;

    public string Host
    {
        get { return _host; }
    }

    public int HttpPort
    {
        get { return _http.Port; }
    }

    public int SocketPort
    {
        get { return _socket.Port; }
    }

    /// <summary>Where ServerList.txt lies, ending with "/": the client's DebugMode.serverlistUrl.</summary>
    public string ServerListUrl
    {
        get { return string.Format("http://{0}:{1}/", _host, HttpPort); }
    }

    /// <summary>The groups that ServerList.txt lists: one recommended group of two servers on this host and socket port.</summary>
    public List<ServerGroupInfo> ServerGroups
    {
        get { return _serverGroups; }
    }

    /// <summary>Where the update's files lie, ending with "/": the client's DebugMode.updateUrl (null until ServeUpdate).</summary>
    public string UpdateUrl
    {
        get { return _updateHttp == null ? null : string.Format("http://{0}:{1}{2}", _host, _updateHttp.Port, GameServerHttp.UpdatePath); }
    }

    /// <summary>What the update's hosts do: serve the game version (the folder's GameVersion.txt), the resource list and
    /// the files it names from the folder, on this host and the port given (0: a free one). Gives UpdateUrl.</summary>
    public string ServeUpdate(string folder, int port)
    {
        _updateHttp = new GameServerHttp(ResolveAddress(_host), port, null);
        _updateHttp.UpdateFolder = folder;
        _updateHttp.Start();
        return UpdateUrl;
    }

    /// <summary>The update's hosts go down (the game server stays).</summary>
    public void StopUpdate()
    {
        _updateHttp.Stop();
    }

    public static GameServer Start(string host, int httpPort, int socketPort)
    {
        GameServer server = new GameServer();
        server._host = host;
        IPAddress address = ResolveAddress(host);
        server._socket = new GameServerSocket(address, socketPort);
        server._serverGroups = CreateServerGroups(host, server._socket.Port);
        List<int> serverIds = new List<int>();
        foreach (ServerInfo serverInfo in server._serverGroups[0].serverList)
        {
            serverIds.Add(serverInfo.id);
        }
        server._state = new GameServerState(serverIds);
        server._http = new GameServerHttp(address, httpPort, server.GetDownloadFile);
        server._socket.Start(server._state);
        server._http.Start();
        Console.WriteLine("[GameServer] server list at {0}ServerList.txt, game server at {1}:{2}", server.ServerListUrl, host, server.SocketPort);
        return server;
    }

    /// <summary>What the operators' clock does at midnight: the stand-in's day moves on (daily play rolls over).</summary>
    public void NextDay()
    {
        _state.NextDay();
    }

    /// <summary>What the payment platform's confirmation does (only a test marks a payment paid): the player of
    /// that name on the server recharged the money (1/100 yuan); his VIP level follows his total; online, he hears of both.</summary>
    public void Recharge(int serverId, string playerName, int money)
    {
        GameServerPlayer player = _state.FindPlayer(serverId, playerName);
        _state.Recharge(player, money);
        lock (_state.CampLock)
        {
            _state.GetCampRecord(player.playerId).paidCharges.Add(money); // the charge activities count it
            _state.GetCampRecord(player.playerId).paidDays.Add(_state.Now.Date); // and its day
        }
        int vipLevel = GameServerState.VipLevelOf(player.charge);
        GameServerConnection connection = _state.FindOnline(player.playerId);
        if (connection != null)
        {
            connection.ChangeAttribute(PlayerAttributeType.ChargeSoul, player.charge);
            connection.ChangeAttribute(PlayerAttributeType.VipLevel, vipLevel);
            connection.OnPaidCharge();
        }
        else
        {
            player.vipLevel = vipLevel;
        }
    }

    /// <summary>The operators finish the server's gang battle: the gangs that applied fight, their members hear the result.</summary>
    public void FinishGangBattle(int serverId)
    {
        _state.FinishGangBattle(serverId);
    }

    public void Stop()
    {
        _http.Stop();
        _socket.Stop();
        if (_updateHttp != null)
        {
            _updateHttp.Stop();
        }
    }

    /// <summary>The game server goes down, as in a crash: its players drop; what it keeps stays.</summary>
    public void StopGame()
    {
        _socket.Stop();
    }

    /// <summary>The game server up again after StopGame, on its port, with what it kept.</summary>
    public void StartGame()
    {
        _socket = new GameServerSocket(ResolveAddress(_host), (int)_serverGroups[0].serverList[0].port);
        _socket.Start(_state);
    }

    /// <summary>The operators set what the resource update reward gives.</summary>
    public void SetResourceUpdateReward(List<ItemInfo> items)
    {
        _state.SetResourceUpdateReward(items);
    }

    /// <summary>The operators give a player items: kept, and told to the player when online.</summary>
    public void GiveItems(int serverId, string playerName, int itemId, int count)
    {
        GameServerPlayer player = _state.FindPlayer(serverId, playerName);
        List<ItemInfo> items = new List<ItemInfo> { GameServerState.NewItemInfo(itemId, count) };
        GameServerConnection connection = _state.FindOnline(player.playerId);
        if (connection != null)
        {
            connection.GiveItems(items);
        }
        else
        {
            _state.ChangeItems(player.playerId, items, 1);
        }
    }

    /// <summary>The operators' ten-draw discount (ten-thousandths) of TenGold or TenSoul: told to every player online.</summary>
    public void SetLotteryTenDiscount(LotteryType type, int discount)
    {
        _state.SetLotteryTenDiscount(type, discount);
    }

    /// <summary>The operators' change to a player's record (a level, a currency): kept, and told to the player when online.</summary>
    public void SetPlayerAttribute(int serverId, string playerName, PlayerAttributeType type, int value)
    {
        GameServerPlayer player = _state.FindPlayer(serverId, playerName);
        GameServerConnection connection = _state.FindOnline(player.playerId);
        if (connection != null)
        {
            connection.ChangeAttribute(type, value);
        }
        else
        {
            player.SetAttribute(type, value);
        }
    }

    /// <summary>The operators' look at a player's record of a story level: the stars won on a level difficulty, null when never won.</summary>
    public List<int> GetLevelStars(int serverId, string playerName, int levelDifficultId)
    {
        return _state.GetLevelStars(_state.FindPlayer(serverId, playerName).playerId, levelDifficultId);
    }

    /// <summary>The operators' server announcement: players get it at game start.</summary>
    public void AddServerAnnouncement(string content)
    {
        _state.AddServerAnnouncement(content);
    }

    /// <summary>The operators' rolling announcement to every player online.</summary>
    public void Announce(string content)
    {
        ResGMAnnouncementIMMessage message = new ResGMAnnouncementIMMessage();
        message.Content = content;
        message.Prompting = 1;
        message.Socroll = 1;
        _state.SendToAllOnline(message);
    }

    /// <summary>The operators' system announcement to every player online: a row of the announcement table with its parameters
    /// (its channel, rolling and notice are the row's).</summary>
    public void AnnounceSystem(int announcementId, params string[] parameters)
    {
        ResAnnouncementIMMessage message = new ResAnnouncementIMMessage();
        message.AnnouncementId = announcementId;
        message.SetParameters(new List<string>(parameters));
        _state.SendToAllOnline(message);
    }

    /// <summary>The operators silence a player for a while (ms): his chat lines are refused until then.</summary>
    public void Silence(int serverId, string playerName, long durationMs)
    {
        GameServerPlayer player = _state.FindPlayer(serverId, playerName);
        _state.Silence(player.playerId, durationMs);
        GameServerConnection connection = _state.FindOnline(player.playerId);
        if (connection != null)
        {
            ResSilenceMessage message = new ResSilenceMessage();
            message.SilenceDuration = durationMs;
            connection.Send(message);
        }
    }

    /// <summary>The operators put a mail in a player's box (he sees it at once when online); its id.</summary>
    public long PutMail(int serverId, string playerName, string subject, string senderName, string content, List<ItemInfo> attachments)
    {
        GameServerPlayer player = _state.FindPlayer(serverId, playerName);
        long mailId = _state.PutMail(player.playerId, subject, senderName, content, attachments);
        GameServerConnection connection = _state.FindOnline(player.playerId);
        if (connection != null)
        {
            connection.SendMailbox();
        }
        return mailId;
    }

    /// <summary>ServerList.txt as LoginManager reads it (LitJson into ServerListInfo).</summary>
    private string GetServerListText()
    {
        ServerListInfo info = new ServerListInfo();
        info.version = ListVersion;
        info.serverGroupList = _serverGroups;
        return LitJson.JsonMapper.ToJson(info);
    }

    private static List<ServerGroupInfo> CreateServerGroups(string host, int socketPort)
    {
        ServerGroupInfo group = new ServerGroupInfo();
        group.id = 1;
        group.name = "推荐";
        group.type = (int)ServerGroupType.Recommend; // LoginManager starts on the first server of the recommended group
        for (int id = 1; id <= 2; id++)
        {
            ServerInfo serverInfo = new ServerInfo();
            serverInfo.id = id;
            serverInfo.name = "本地" + id + "服";
            serverInfo.state = (int)ServerState.Normal;
            serverInfo.ip = host;
            serverInfo.port = socketPort;
            group.serverList.Add(serverInfo);
        }
        return new List<ServerGroupInfo> { group };
    }

    private static IPAddress ResolveAddress(string host)
    {
        IPAddress address;
        return IPAddress.TryParse(host, out address) ? address : Dns.GetHostAddresses(host)[0];
    }
}
