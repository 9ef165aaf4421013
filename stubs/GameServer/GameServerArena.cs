// Stand-in for the game server's arena: each server keeps a ranking of the players who entered the arena (a player
// enters at its end with his first ReqArenaInfoMessage, which also hands in his defence team), each player's best rank,
// the challenges he has used today (ArenaTimesADay a day, by the stand-in's clock) and the records of his defences.
// A player's opponents are the other ranked players of his server, those ranked just above him first. A challenge
// (ReqArenaChallengeMessage) is refused without times left or against a player who is no opponent; its finish
// (ReqArenaFinishMessage) swaps the two ranks when the challenger won against a better ranked player, records the
// defence for the opponent and answers with the new rank (ResArenaFinishMessage) and the arena's new state.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const int ArenaTimesADay = 5;
    public const int ArenaOpponentCount = 4;

    private Dictionary<int, List<long>> _arenaRanks = new Dictionary<int, List<long>>(); // by server id: player ids, the first ranked first
    private Dictionary<long, GameServerArena> _arenas = new Dictionary<long, GameServerArena>(); // by player id

    /// <summary>The player's arena record, entering him at the end of his server's ranking the first time.</summary>
    public GameServerArena GetArena(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerArena arena;
            if (!_arenas.TryGetValue(player.playerId, out arena))
            {
                List<long> ranks;
                if (!_arenaRanks.TryGetValue(player.serverId, out ranks))
                {
                    ranks = new List<long>();
                    _arenaRanks.Add(player.serverId, ranks);
                }
                ranks.Add(player.playerId);
                arena = new GameServerArena();
                arena.bestRank = ranks.Count;
                _arenas.Add(player.playerId, arena);
            }
            if (arena.day != Now.Date)
            {
                arena.day = Now.Date;
                arena.usedTimes = 0;
            }
            return arena;
        }
    }

    /// <summary>The player's rank on his server (1 the first), 0 when he never entered the arena.</summary>
    public int GetArenaRank(GameServerPlayer player)
    {
        lock (_lock)
        {
            List<long> ranks;
            return _arenaRanks.TryGetValue(player.serverId, out ranks) ? ranks.IndexOf(player.playerId) + 1 : 0;
        }
    }

    /// <summary>The player's opponents: the other ranked players of his server, those just above him first, then those below.</summary>
    public List<ArenaOpponentInfo> GetArenaOpponents(GameServerPlayer player)
    {
        lock (_lock)
        {
            List<long> ranks = _arenaRanks[player.serverId];
            int index = ranks.IndexOf(player.playerId);
            List<long> ids = new List<long>();
            for (int i = index - 1; i >= 0 && ids.Count < ArenaOpponentCount; i--)
            {
                ids.Add(ranks[i]);
            }
            for (int i = index + 1; i < ranks.Count && ids.Count < ArenaOpponentCount; i++)
            {
                ids.Add(ranks[i]);
            }
            List<ArenaOpponentInfo> opponents = new List<ArenaOpponentInfo>();
            foreach (long id in ids)
            {
                GameServerPlayer other = FindPlayerById(id);
                GameServerGang gang = FindGangOf(id);
                ArenaOpponentInfo info = new ArenaOpponentInfo();
                info.PlayerId = id;
                info.PlayerName = other.name;
                info.PlayerLevel = other.level;
                info.GangName = gang != null ? gang.name : "";
                info.Rank = ranks.IndexOf(id) + 1;
                info.SetOppoCharacterInfos(new List<ArenaFightCharacterInfo>(_arenas[id].defendTeam));
                opponents.Add(info);
            }
            return opponents;
        }
    }

    /// <summary>A finished challenge: swaps the ranks when the challenger won against a better ranked opponent and records
    /// the defence for the opponent; returns the challenger's new rank.</summary>
    public int FinishArenaChallenge(GameServerPlayer player, long opponentId, bool isWin)
    {
        lock (_lock)
        {
            List<long> ranks = _arenaRanks[player.serverId];
            int rank = ranks.IndexOf(player.playerId);
            int opponentRank = ranks.IndexOf(opponentId);
            bool isSwapped = isWin && opponentRank < rank;
            if (isSwapped)
            {
                ranks[rank] = opponentId;
                ranks[opponentRank] = player.playerId;
            }
            GameServerArena arena = _arenas[player.playerId];
            ArenaDefendInfo defend = new ArenaDefendInfo();
            defend.PlayerName = player.name;
            defend.IsWin = isWin ? 0 : 1;
            defend.OldRank = opponentRank + 1;
            defend.NewRank = isSwapped ? rank + 1 : opponentRank + 1;
            defend.SetOppoCharacterInfos(new List<ArenaFightCharacterInfo>(arena.defendTeam));
            _arenas[opponentId].defends.Insert(0, new KeyValuePair<DateTime, ArenaDefendInfo>(Now, defend));
            return ranks.IndexOf(player.playerId) + 1;
        }
    }
}

/// <summary>A player's arena record on the stand-in.</summary>
public class GameServerArena
{
    public int bestRank;
    public DateTime day;
    public int usedTimes;
    public long opponentId; // the challenged opponent, until the challenge finishes
    public List<ArenaFightCharacterInfo> defendTeam = new List<ArenaFightCharacterInfo>();
    public List<KeyValuePair<DateTime, ArenaDefendInfo>> defends = new List<KeyValuePair<DateTime, ArenaDefendInfo>>(); // the latest first
}

public partial class GameServerConnection
{
    private bool HandleArena(Message message)
    {
        ReqArenaInfoMessage info = message as ReqArenaInfoMessage;
        if (info != null)
        {
            GameServerArena arena = _state.GetArena(_player);
            arena.defendTeam = info.GetDefendCharacterInfos();
            SendArenaInfo(arena);
            return true;
        }
        ReqArenaChallengeMessage challenge = message as ReqArenaChallengeMessage;
        if (challenge != null)
        {
            GameServerArena arena = _state.GetArena(_player);
            ResArenaChallengeMessage res = new ResArenaChallengeMessage();
            ArenaOpponentInfo opponent = _state.GetArenaOpponents(_player).Find(o => o.PlayerId == challenge.OpponentId);
            if (arena.usedTimes >= GameServerState.ArenaTimesADay)
            {
                res.Result = 1;
            }
            else if (opponent == null)
            {
                res.Result = 2;
            }
            else
            {
                arena.usedTimes++;
                arena.opponentId = opponent.PlayerId;
                res.Opponent = opponent;
            }
            Send(res);
            return true;
        }
        ReqArenaFinishMessage finish = message as ReqArenaFinishMessage;
        if (finish != null)
        {
            GameServerArena arena = _state.GetArena(_player);
            if (arena.opponentId == 0)
            {
                Console.WriteLine("arena: " + _player.name + " finished no challenge");
                return true;
            }
            int rank = _state.FinishArenaChallenge(_player, arena.opponentId, finish.IsWin == 1);
            _state.RecordCharacterFight(_player, finish.IsWin == 1); // the character wins ranking
            arena.opponentId = 0;
            ResArenaFinishMessage res = new ResArenaFinishMessage();
            res.IsWin = finish.IsWin;
            res.NewRank = rank;
            if (rank < arena.bestRank)
            {
                res.BestRankIncrease = arena.bestRank - rank;
                arena.bestRank = rank;
            }
            Send(res);
            SendArenaInfo(arena);
            return true;
        }
        return false;
    }

    private void SendArenaInfo(GameServerArena arena)
    {
        ResArenaInfoMessage res = new ResArenaInfoMessage();
        res.Rank = _state.GetArenaRank(_player);
        res.BestRank = arena.bestRank;
        res.LeftTimes = GameServerState.ArenaTimesADay - arena.usedTimes;
        res.SetOpponents(_state.GetArenaOpponents(_player));
        DateTime now = _state.Now;
        foreach (KeyValuePair<DateTime, ArenaDefendInfo> defend in arena.defends)
        {
            defend.Value.FightTime = (int)(now - defend.Key).TotalMinutes;
            res.GetDefendInfos().Add(defend.Value);
        }
        Send(res);
    }
}
