// Stand-in for the game server's chat: world lines go to every player online on the speaker's server (for the
// speaking cost of the game's GlobalSetting), private lines to the named player and back to the speaker, gang
// lines to the gang's members online; a player the operators silenced (GameServer.Silence) is told so and
// his lines are dropped.
using System;
using System.Collections.Generic;

public partial class GameServerConnection
{
    private bool HandleChat(Message message)
    {
        if (message is ReqSendWorldMessage)
        {
            ReqSendWorldMessage world = (ReqSendWorldMessage)message;
            GlobalSetting setting = _state.ChatSetting;
            if (IsSilenced() || _player.soul < setting.SpeakConsume)
            {
                return true;
            }
            ChangeAttribute(PlayerAttributeType.Soul, _player.soul - setting.SpeakConsume);
            ResSendWorldMessage line = new ResSendWorldMessage();
            line.PlayerId = _player.playerId;
            line.PlayerName = _player.name;
            line.Type = world.Type;
            List<string> formatParams = world.GetFormatParams();
            line.Content = formatParams.Count > 0 ? string.Format(world.Content, formatParams.ToArray()) : world.Content;
            foreach (GameServerPlayer player in _state.FindOnlinePlayers(_player.serverId))
            {
                SendTo(player.playerId, line);
            }
            return true;
        }
        if (message is ReqSendPrivateChatMessage)
        {
            ReqSendPrivateChatMessage whisper = (ReqSendPrivateChatMessage)message;
            GameServerPlayer to = _state.FindPlayer(_player.serverId, whisper.ToPlayerName);
            GameServerConnection toConnection = to != null ? _state.FindOnline(to.playerId) : null;
            if (IsSilenced())
            {
                return true;
            }
            if (toConnection == null)
            {
                ResErrorMessage error = new ResErrorMessage();
                error.SystemType = (int)SystemType.Chat;
                error.ErrorType = whisper.GetId();
                error.ErrorId = (int)MessageError.PLAYER_OFFLINE_OR_NOT_EXIST;
                Send(error);
                return true;
            }
            ResSendPrivateChatMessage line = new ResSendPrivateChatMessage();
            line.FromPlayerId = _player.playerId;
            line.FromPlayerName = _player.name;
            line.ToPlayerId = to.playerId;
            line.ToPlayerName = to.name;
            line.Type = whisper.Type;
            line.Content = whisper.Content;
            SendTo(to.playerId, line);
            Send(line);
            return true;
        }
        if (message is ReqSendGangMessage)
        {
            ReqSendGangMessage gang = (ReqSendGangMessage)message;
            List<long> members = _state.FindGangMembers(_player.playerId);
            if (IsSilenced() || members.Count == 0)
            {
                return true;
            }
            ResSendGangMessage line = new ResSendGangMessage();
            line.PlayerId = _player.playerId;
            line.PlayerName = _player.name;
            line.Type = gang.Type;
            line.Content = gang.Content;
            foreach (long member in members)
            {
                SendTo(member, line);
            }
            return true;
        }
        return false;
    }

    // a message to another player's connection, if he is still online there
    private void SendTo(long playerId, Message message)
    {
        GameServerConnection connection = _state.FindOnline(playerId);
        try
        {
            if (connection != null)
            {
                connection.Send(message);
            }
        }
        catch (System.IO.IOException)
        {
            // his connection is going away
        }
        catch (ObjectDisposedException)
        {
        }
    }

    // a silenced player is told how long he still has to wait
    private bool IsSilenced()
    {
        long left = _state.GetSilenceLeft(_player.playerId);
        if (left <= 0)
        {
            return false;
        }
        ResSilenceMessage silence = new ResSilenceMessage();
        silence.SilenceDuration = left;
        Send(silence);
        return true;
    }
}

public partial class GameServerState
{
    private GlobalSetting _chatSetting = ((ConfigObject)UnityEngine.Resources.Load(ConfigManager.CONFIG_OBJECT, typeof(ConfigObject))).globalSetting.GetConfigById(1);
    private Dictionary<long, long> _silenceEndTimes = new Dictionary<long, long>(); // by player id, ms since 1970

    /// <summary>The game's setting row that the world line's cost comes from.</summary>
    public GlobalSetting ChatSetting
    {
        get { return _chatSetting; }
    }

    /// <summary>The players online on a server.</summary>
    public List<GameServerPlayer> FindOnlinePlayers(int serverId)
    {
        lock (_lock)
        {
            List<GameServerPlayer> players = new List<GameServerPlayer>();
            foreach (GameServerAccount account in _accounts.Values)
            {
                GameServerPlayer player;
                if (account.players.TryGetValue(serverId, out player) && _online.ContainsKey(player.playerId))
                {
                    players.Add(player);
                }
            }
            return players;
        }
    }

    public void Silence(long playerId, long durationMs)
    {
        lock (_lock)
        {
            _silenceEndTimes[playerId] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + durationMs;
        }
    }

    /// <summary>How long the player stays silenced (ms), 0 when he may speak.</summary>
    public long GetSilenceLeft(long playerId)
    {
        lock (_lock)
        {
            long endTime;
            if (!_silenceEndTimes.TryGetValue(playerId, out endTime))
            {
                return 0;
            }
            return Math.Max(0, endTime - DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
        }
    }
}
