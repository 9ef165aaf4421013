// Stand-in for the game server's cheat records: each cheat that a player's client reports
// (ReqPlayerHackTypeMessage) is kept under the player, for the operators to see (GameServer.CheatsOf), and answered
// with the player's record.
using System.Collections.Generic;

public partial class GameServerConnection
{
    private bool HandleAntiCheat(Message message)
    {
        ReqPlayerHackTypeMessage hack = message as ReqPlayerHackTypeMessage;
        if (hack == null)
        {
            return false;
        }
        _state.RecordCheat(_player, (CheatType)hack.Type);
        System.Console.WriteLine("[GameServer] {0} reported cheating: {1}", _player.name, (CheatType)hack.Type);
        ResPlayerBaseInfoMessage record = new ResPlayerBaseInfoMessage(); // the answer the client waits for: his record as kept here
        record.PlayerBaseInfo = _player.ToBaseInfo();
        Send(record);
        return true;
    }
}

public partial class GameServer
{
    /// <summary>What the operators look up: the cheats that the player's client reported, in order.</summary>
    public List<CheatType> CheatsOf(int serverId, string playerName)
    {
        return _state.CheatsOf(_state.FindPlayer(serverId, playerName));
    }
}

public partial class GameServerState
{
    private Dictionary<long, List<CheatType>> _cheats = new Dictionary<long, List<CheatType>>();

    public void RecordCheat(GameServerPlayer player, CheatType cheatType)
    {
        lock (_lock)
        {
            List<CheatType> cheats;
            if (!_cheats.TryGetValue(player.playerId, out cheats))
            {
                cheats = _cheats[player.playerId] = new List<CheatType>();
            }
            cheats.Add(cheatType);
        }
    }

    public List<CheatType> CheatsOf(GameServerPlayer player)
    {
        lock (_lock)
        {
            List<CheatType> cheats;
            return _cheats.TryGetValue(player.playerId, out cheats) ? new List<CheatType>(cheats) : new List<CheatType>();
        }
    }
}
