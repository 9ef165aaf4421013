// Stand-in for the game server's top arena: each player's score (a grade a TopArenaGradeScore, up to the grades of TopArenaConfig),
// his match and his records. A search (ReqTopArenaSearchMessage) takes another player of his server as the opponent, his characters
// in one team a rarity (their growth level); each team is fought once (ReqTopArenaChallengeMessage is refused without a match or
// for a team fought or missing). When every team was fought (ReqTopArenaFinishMessage) or the player gives up (the rest lost), the
// match ends: TopArenaMgr.WIN_SCORE a won battle, less LOSE_SCORE a lost one (not below 0), and a record for the player. The
// settlement is at the stand-in's midnight. Every answer is the top arena's state (ResTopArenaInfoMessage) with what caused it.
// The ranking (ReqTopArenaRankMessage) lists the players of the server in the top arena by score.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const int TopArenaGradeScore = 20;
    public const int TopArenaGrades = 3; // TopArenaConfig's rows

    private Dictionary<long, GameServerTopArena> _topArenas = new Dictionary<long, GameServerTopArena>(); // by player id

    public GameServerTopArena GetTopArena(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerTopArena topArena;
            if (!_topArenas.TryGetValue(player.playerId, out topArena))
            {
                topArena = new GameServerTopArena();
                _topArenas.Add(player.playerId, topArena);
            }
            return topArena;
        }
    }

    /// <summary>The players of the server in the top arena, the highest score first.</summary>
    public List<GameServerPlayer> RankTopArena(int serverId)
    {
        lock (_lock)
        {
            List<GameServerPlayer> players = new List<GameServerPlayer>();
            foreach (long playerId in _topArenas.Keys)
            {
                GameServerPlayer player = FindPlayerById(playerId);
                if (player.serverId == serverId)
                {
                    players.Add(player);
                }
            }
            players.Sort((a, b) => _topArenas[b.playerId].score.CompareTo(_topArenas[a.playerId].score));
            return players;
        }
    }
}

/// <summary>A player's top arena on the stand-in.</summary>
public class GameServerTopArena
{
    public int score;
    public int preScore;
    public int win;  // of the match going on, or the last
    public int lose;
    public long opponentId; // 0: no match
    public Dictionary<int, List<ArenaFightCharacterInfo>> teams = new Dictionary<int, List<ArenaFightCharacterInfo>>(); // by rarity
    public List<int> fought = new List<int>();
    public int challenged; // the team in battle, 0: none
    public long nextRecordId = 1;
    public List<KeyValuePair<DateTime, TopArenaFightRecord>> records = new List<KeyValuePair<DateTime, TopArenaFightRecord>>(); // the latest first
}

public partial class GameServerConnection
{
    private bool HandleTopArena(Message message)
    {
        GameServerTopArena topArena = message is ReqTopArenaInfoMessage || message is ReqTopArenaSearchMessage || message is ReqTopArenaChallengeMessage
            || message is ReqTopArenaFinishMessage || message is ReqTopArenaGiveUpMessage ? _state.GetTopArena(_player) : null;
        if (message is ReqTopArenaRankMessage)
        {
            ResTopArenaRankMessage rank = new ResTopArenaRankMessage();
            foreach (GameServerPlayer player in _state.RankTopArena(_player.serverId))
            {
                rank.GetRankList().Add(ToFightersInfo(player, _state.GetTopArena(player), null));
            }
            Send(rank);
            return true;
        }
        if (topArena == null)
        {
            return false;
        }
        int cause = 0;
        ReqTopArenaChallengeMessage challenge = message as ReqTopArenaChallengeMessage;
        if (message is ReqTopArenaSearchMessage)
        {
            GameServerPlayer opponent = _state.FindOtherPlayer(_player);
            if (topArena.opponentId == 0 && opponent != null)
            {
                topArena.opponentId = opponent.playerId;
                topArena.teams.Clear();
                topArena.fought.Clear();
                topArena.win = topArena.lose = 0;
                foreach (ArenaFightCharacterInfo character in _state.GetFightCharacters(opponent))
                {
                    if (!topArena.teams.ContainsKey(character.GrowthLevel)) topArena.teams.Add(character.GrowthLevel, new List<ArenaFightCharacterInfo>());
                    topArena.teams[character.GrowthLevel].Add(character);
                }
            }
            cause = 1;
        }
        else if (challenge != null)
        {
            ResTopArenaChallengeMessage res = new ResTopArenaChallengeMessage();
            bool isValid = topArena.opponentId != 0 && topArena.teams.ContainsKey(challenge.Rarity) && !topArena.fought.Contains(challenge.Rarity);
            res.Result = isValid ? 0 : 1;
            topArena.challenged = isValid ? challenge.Rarity : 0;
            Send(res);
            return true;
        }
        else if (message is ReqTopArenaFinishMessage)
        {
            if (topArena.challenged == 0)
            {
                Console.WriteLine("top arena: " + _player.name + " finished no battle");
                return true;
            }
            topArena.fought.Add(topArena.challenged);
            topArena.challenged = 0;
            if (((ReqTopArenaFinishMessage)message).IsWin == 1) topArena.win++; else topArena.lose++;
            if (topArena.fought.Count == topArena.teams.Count)
            {
                EndTopArenaMatch(topArena);
            }
            cause = 3;
        }
        else if (message is ReqTopArenaGiveUpMessage && topArena.opponentId != 0)
        {
            topArena.lose += topArena.teams.Count - topArena.fought.Count;
            EndTopArenaMatch(topArena);
            cause = 2;
        }
        SendTopArenaInfo(topArena, cause);
        return true;
    }

    private void EndTopArenaMatch(GameServerTopArena topArena)
    {
        GameServerPlayer opponent = _state.FindPlayerById(topArena.opponentId);
        TopArenaFightersInfo opponentInfo = ToFightersInfo(opponent, _state.GetTopArena(opponent), topArena);
        topArena.preScore = topArena.score;
        topArena.score = Math.Max(0, topArena.score + topArena.win * TopArenaMgr.WIN_SCORE - topArena.lose * TopArenaMgr.LOSE_SCORE);
        topArena.opponentId = 0;
        TopArenaFightRecord record = new TopArenaFightRecord();
        record.RecordId = topArena.nextRecordId++;
        record.IsWin = topArena.win > topArena.lose ? 1 : 0;
        record.Result = topArena.win + ":" + topArena.lose;
        record.ScoreChange = topArena.score - topArena.preScore;
        record.MyCharacter = ToFightersInfo(_player, topArena, null);
        record.OppoCharacter = opponentInfo;
        topArena.records.Insert(0, new KeyValuePair<DateTime, TopArenaFightRecord>(_state.Now, record));
    }

    // a player of the top arena: his grade and score, and the teams he fights with (those of a match, else his characters')
    private TopArenaFightersInfo ToFightersInfo(GameServerPlayer player, GameServerTopArena topArena, GameServerTopArena match)
    {
        TopArenaFightersInfo info = new TopArenaFightersInfo();
        info.PlayerName = player.name;
        info.PlayerLevel = player.level;
        info.ServerName = player.serverId.ToString();
        info.Score = topArena.score;
        info.Grade = Math.Min(GameServerState.TopArenaGrades, 1 + topArena.score / GameServerState.TopArenaGradeScore);
        List<List<ArenaFightCharacterInfo>> teams = match != null ? new List<List<ArenaFightCharacterInfo>>(match.teams.Values)
            : new List<List<ArenaFightCharacterInfo>> { _state.GetFightCharacters(player) };
        foreach (List<ArenaFightCharacterInfo> characters in teams)
        {
            TopArenaOpponentCharacterInfo team = new TopArenaOpponentCharacterInfo();
            team.SetOppoCharacters(characters);
            info.GetOpponentCharacterInfos().Add(team);
        }
        return info;
    }

    private void SendTopArenaInfo(GameServerTopArena topArena, int cause)
    {
        ResTopArenaInfoMessage res = new ResTopArenaInfoMessage();
        res.Cause = cause;
        res.Score = topArena.score;
        res.PreScore = topArena.preScore;
        res.Win = topArena.win;
        res.Lose = topArena.lose;
        res.Undecided = topArena.opponentId != 0 ? topArena.teams.Count - topArena.fought.Count : 0;
        DateTime now = _state.Now;
        res.SettlementLeftTime = (int)(now.Date.AddDays(1) - now).TotalSeconds;
        res.HasOpponent = topArena.opponentId != 0 ? 1 : 0;
        res.Grade = ToFightersInfo(_player, topArena, topArena).Grade;
        if (topArena.opponentId != 0)
        {
            GameServerPlayer opponent = _state.FindPlayerById(topArena.opponentId);
            res.Opponent = ToFightersInfo(opponent, _state.GetTopArena(opponent), topArena);
        }
        res.SetFoughtTeams(new List<int>(topArena.fought));
        foreach (KeyValuePair<DateTime, TopArenaFightRecord> record in topArena.records)
        {
            record.Value.FightTime = (int)(now - record.Key).TotalMinutes;
            res.GetRecords().Add(record.Value);
        }
        Send(res);
    }
}
