// Stand-in for the game server's handling of one client: reads the game's frames (int length of what
// follows | int message id | body, big-endian; its own frames carry after the id the number of the request
// they answer, counted on this connection, 0 for a push), makes the game's message by id and answers the login
// sequence as LoginManager reads it; each other area of the game answers in a file of its own
// (GameServer<Area>.cs), from the state the server keeps. Requests no area answers are logged and ignored.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;

public partial class GameServerConnection
{
    private TcpClient _client;
    private NetworkStream _stream;
    private Protocol _protocol;
    private GameServerState _state;
    private GameServerAccount _account; // logged in, or null
    private int _serverId;
    private GameServerPlayer _player; // playing since game start, or null
    private Thread _readThread; // answers the requests, in the order they came
    private int _requestCount; // requests read: the number of the one being answered

    public GameServerConnection(TcpClient client, Protocol protocol, GameServerState state)
    {
        _client = client;
        _stream = client.GetStream();
        _protocol = protocol;
        _state = state;
    }

    /// <summary>Reads and answers requests until the client goes away or the server stops.</summary>
    public void Run()
    {
        _readThread = Thread.CurrentThread;
        try
        {
            while (true)
            {
                int length = SerializeUtils.ReadInt(new MemoryStream(ReadFully(4)));
                byte[] frame = ReadFully(length);
                _requestCount++;
                MemoryStream body = new MemoryStream(frame);
                int id = SerializeUtils.ReadInt(body);
                Message message = _protocol.CreateMessage(id);
                if (message == null)
                {
                    Console.WriteLine("[GameServer] unknown message id {0}, ignored", id);
                    continue;
                }
                message.Deserialize(body);
                Handle(message);
            }
        }
        catch (IOException)
        {
            // the client went away
        }
        catch (ObjectDisposedException)
        {
        }
        finally
        {
            Close();
        }
    }

    public void Close()
    {
        if (_player != null && !_closed)
        {
            _state.SetOffline(_player, this);
            StopFriends();
        }
        lock (_stream)
        {
            _client.Close();
        }
    }

    private void Handle(Message message)
    {
        if (message is ReqLoginMessage)
        {
            ReqLoginMessage login = (ReqLoginMessage)message;
            GameServerAccount account;
            LoginResult result = _state.Login(login.ServerId, login.Name, login.Password, out account);
            OnLogin(result, account, login.ServerId);
        }
        else if (message is ReqGuestLoginMessage)
        {
            int serverId = _serverId != 0 ? _serverId : _state.FirstServerId;
            OnLogin(LoginResult.GameServerLoginSuccess, _state.GuestLogin(serverId), serverId);
        }
        else if (message is ReqCreatePlayerMessage)
        {
            OnCreatePlayer(((ReqCreatePlayerMessage)message).Name);
        }
        else if (message is ReqServerInfoMessage)
        {
            ResServerInfoMessage reply = new ResServerInfoMessage();
            reply.ServerOpenTime = _state.OpenTime;
            Send(reply);
        }
        else if (_player == null || _closed || !HandlePlayer(message))
        {
            Console.WriteLine("[GameServer] {0} ({1}) not answered, ignored", message.GetType().Name, message.GetId());
        }
    }

    private void OnLogin(LoginResult result, GameServerAccount account, int serverId)
    {
        ResLoginResultMessage reply = new ResLoginResultMessage();
        reply.IsSuccess = (int)result - (int)LoginResult.GameServerLoginSuccess; // LoginManager reads (LoginResult)(IsSuccess + 2)
        if (result != LoginResult.GameServerLoginSuccess)
        {
            _account = null;
            Console.WriteLine("[GameServer] login failed: {0}", result);
            Send(reply);
            return;
        }

        _account = account;
        _serverId = serverId;
        GameServerPlayer player = _state.GetPlayer(account, serverId);
        reply.HavePlayer = player == null ? 0 : 1;
        reply.AccountId = account.accountId;
        reply.AccountName = account.name;
        reply.CreateTime = player == null ? 0 : player.createTime;
        reply.GangLeaderAccountName = string.Empty;
        Console.WriteLine("[GameServer] {0} logged in to server {1}, has player: {2}", account.name, serverId, player != null);
        Send(reply);
        if (player != null)
        {
            StartGame(player);
        }
    }

    private void OnCreatePlayer(string name)
    {
        if (_account == null)
        {
            Console.WriteLine("[GameServer] create player before login, ignored");
            return;
        }
        GameServerPlayer player;
        CreatePlayerResult result = _state.CreatePlayer(_account, _serverId, name, out player);
        ResCreatePlayerResultMessage reply = new ResCreatePlayerResultMessage();
        reply.ErrId = (int)result;
        Console.WriteLine("[GameServer] {0} creates player {1} on server {2}: {3}", _account.name, name, _serverId, result);
        Send(reply);
        if (player != null)
        {
            StartGame(player);
        }
    }

    // the player's sync and own record, then game start; from then on the player is online here
    private void StartGame(GameServerPlayer player)
    {
        if (_player != null)
        {
            _state.SetOffline(_player, this);
        }
        _player = player;
        _closed = false;
        GameServerConnection elsewhere = _state.FindOnline(player.playerId);
        if (elsewhere != null && elsewhere != this)
        {
            elsewhere.CloseGame(CloseGameServerResult.AccountConflicting); // the account started again here
        }
        _state.SetOnline(player, this);
        SendPlayerSync();
        ResPlayerBaseInfoMessage baseInfo = new ResPlayerBaseInfoMessage();
        baseInfo.PlayerBaseInfo = player.ToBaseInfo();
        Send(baseInfo);
        SendItemList();
        SendLotteryInfo();
        SendEquips();
        SendFreePrivilegeCard();
        StartDaily();
        StartRanking();
        Send(_state.GetServerAnnouncements());
        StartFriends();
        SendMailbox();
        SendCamps();
        StartCharacter();
        StartSoulAbility();
        StartKnife();
        StartShuluoling();
        StartShop();
        SendLevelInfos();
        SendDeathPower();
        SendVipInfo();
        SendRechargeInfo();
        SendVipWelfareInfo(false);
        SendExchangeInfo();
        SendSpecialShop();
        Send(_state.GetMillionStore(player.playerId));
        SendSpringInfo();
        SendModes();
        Send(_state.GetResourceUpdateReward(player.playerId));
        Send(_state.GetWorldBossState());
        StartSoulTrial();
        Send(new ResGameStartMessage());
        SendAssistSkills(); // after the game start, where the girls met give the skills' levels that the choice is read against
    }

    // the areas of the game, each in its own file; true when one answered the message
    private bool HandlePlayer(Message message)
    {
        return HandleChat(message) || HandleFriends(message) || HandleMail(message) || HandleCamp(message) || HandleItems(message) || HandleLottery(message) || HandleEquipment(message) || HandleMonthCard(message) || HandleDaily(message) || HandleRanking(message) || HandleGang(message) || HandleCharacter(message) || HandleSoulAbility(message) || HandleKnife(message) || HandleShuluoling(message) || HandleSoulTrial(message) || HandleBattle(message) || HandleShop(message) || HandleGangBag(message) || HandleGangBattle(message) || HandleDeathPower(message) || HandleArena(message) || HandleEscort(message) || HandleAntiCheat(message) || HandleSettings(message) || HandleVip(message) || HandleResourceUpdate(message) || HandleWorldBoss(message) || HandleVipWelfare(message) || HandleGangActivity(message) || HandleGangSupport(message) || HandleSpring(message) || HandlePvp(message) || HandleTopArena(message) || HandleModes(message) || HandleIchigoTrial(message) || HandleExchange(message) || HandleSpecialShop(message) || HandleMillionLuck(message) || HandleRecharge(message);
    }

    /// <summary>Changes one attribute of the playing player's record and tells the client its new value.</summary>
    public void ChangeAttribute(PlayerAttributeType type, int value)
    {
        _player.SetAttribute(type, value);
        ResPlayerAttributeChangeMessage change = new ResPlayerAttributeChangeMessage();
        change.AttributeType = (int)type;
        change.Value = value;
        Send(change);
    }

    /// <summary>Sends a message to this client while its connection is open; other connections' threads send on it too.</summary>
    public void Send(Message message)
    {
        MemoryStream body = new MemoryStream();
        message.Serialize(body);
        MemoryStream frame = new MemoryStream();
        SerializeUtils.WriteInt(frame, (int)body.Length + 8);
        SerializeUtils.WriteInt(frame, message.GetId());
        SerializeUtils.WriteInt(frame, Thread.CurrentThread == _readThread ? _requestCount : 0);
        body.WriteTo(frame);
        lock (_stream)
        {
            if (_client.Connected) // not closed: its player is still here
            {
                frame.WriteTo(_stream);
            }
        }
    }

    private byte[] ReadFully(int count)
    {
        byte[] bytes = new byte[count];
        int offset = 0;
        while (offset < count)
        {
            int read = _stream.Read(bytes, offset, count - offset);
            if (read <= 0)
            {
                throw new EndOfStreamException();
            }
            offset += read;
        }
        return bytes;
    }
}
