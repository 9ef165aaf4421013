// Stand-in for the game server's limit arena, warriors and butterfly modes (ReqPvpInfoMessage, ReqPvpChallengeMessage,
// ReqPvpFinishMessage by the mode's SystemType): each player's record of a mode and day (by the stand-in's clock). A challenge
// finds the opponent, another player of the player's server (drawn with the server's random) with his characters as the stand-in keeps them; it is refused without
// times left (1) or without another player (2). A finish sends the mode's new state, then the result (ResPvpFinishMessage):
// - limit arena: MaxLose losses a day (LimitArenaSetting row 1), the win streak and the best one; a win pays the battle reward
//   (LimitArenaRewardSetting row 1); the day's rule is the setting's rule of the weekday;
// - warriors: WarriorsTimesADay battles a day, WarriorsScore won or lost a battle, a battle's reward; weekends are the season's games;
// - butterfly: ButterflyTimesADay robberies a day; a won one takes ButterflyRobShare percent of the opponent's butterflies.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
    public const int WarriorsTimesADay = 5;
    public const int WarriorsScore = 10;
    public const int WarriorsWinReward = 2; // ores (item 31001) a won battle pays, a lost one half
    public const int ButterflyTimesADay = 5;
    public const int ButterflyRobShare = 20;

    private Dictionary<string, GameServerPvp> _pvps = new Dictionary<string, GameServerPvp>(); // by player id and mode

    /// <summary>The player's record of the mode today.</summary>
    public GameServerPvp GetPvp(GameServerPlayer player, SystemType mode)
    {
        lock (_lock)
        {
            string key = player.playerId + "/" + mode;
            GameServerPvp pvp;
            if (!_pvps.TryGetValue(key, out pvp))
            {
                pvp = new GameServerPvp();
                _pvps.Add(key, pvp);
            }
            if (pvp.day != Now.Date)
            {
                pvp.day = Now.Date;
                pvp.usedTimes = 0;
                pvp.winTimes = mode == SystemType.LimitArena ? pvp.winTimes : 0;
                pvp.loseTimes = 0;
            }
            return pvp;
        }
    }

    /// <summary>Another player of the player's server, drawn with the server's random; null when he is alone there.</summary>
    public GameServerPlayer FindOtherPlayer(GameServerPlayer player)
    {
        lock (_lock)
        {
            List<GameServerPlayer> others = new List<GameServerPlayer>();
            foreach (GameServerAccount account in _accounts.Values)
            {
                GameServerPlayer p;
                if (account.players.TryGetValue(player.serverId, out p) && p.playerId != player.playerId)
                {
                    others.Add(p);
                }
            }
            return others.Count == 0 ? null : others[_random.Next(others.Count)];
        }
    }

    /// <summary>The player's characters as a team for a battle, with their fight power.</summary>
    public List<ArenaFightCharacterInfo> GetFightCharacters(GameServerPlayer player)
    {
        List<ArenaFightCharacterInfo> team = new List<ArenaFightCharacterInfo>();
        lock (_lock)
        {
            foreach (CharacterBaseInfo character in GetCharacters(player).Values)
            {
                ArenaFightCharacterInfo info = new ArenaFightCharacterInfo();
                info.CharacterId = character.CharId;
                info.CharacterStageLevel = character.StageLevel;
                info.GrowthLevel = character.GrowthLevel;
                info.Fighting = MathUtil.RoundToInt(CharacterPower(player.playerId, character));
                team.Add(info);
            }
        }
        return team;
    }
}

/// <summary>A player's record of a mode on the stand-in.</summary>
public class GameServerPvp
{
    public DateTime day;
    public int usedTimes;
    public int score;
    public int winTimes;  // limit arena: the win streak; the others: today's wins
    public int loseTimes; // today's
    public int maxWinTimes;
    public long opponentId; // the challenged opponent, until the battle finishes
}

public partial class GameServerConnection
{
    private bool HandlePvp(Message message)
    {
        ReqPvpInfoMessage info = message as ReqPvpInfoMessage;
        if (info != null)
        {
            SendPvpInfo((SystemType)info.SystemType);
            return true;
        }
        ReqPvpChallengeMessage challenge = message as ReqPvpChallengeMessage;
        if (challenge != null)
        {
            SystemType mode = (SystemType)challenge.SystemType;
            GameServerPvp pvp = _state.GetPvp(_player, mode);
            GameServerPlayer opponent = _state.FindOtherPlayer(_player);
            ResPvpChallengeMessage res = new ResPvpChallengeMessage();
            res.SystemType = challenge.SystemType;
            if (PvpLeftTimes(mode, pvp) <= 0)
            {
                res.Result = 1;
            }
            else if (opponent == null)
            {
                res.Result = 2;
            }
            else
            {
                pvp.usedTimes++;
                pvp.opponentId = opponent.playerId;
                res.Opponent = opponent.ToBaseInfo();
                res.SetCharacters(_state.GetFightCharacters(opponent));
            }
            Send(res);
            return true;
        }
        ReqPvpFinishMessage finish = message as ReqPvpFinishMessage;
        if (finish != null)
        {
            SystemType mode = (SystemType)finish.SystemType;
            GameServerPvp pvp = _state.GetPvp(_player, mode);
            if (pvp.opponentId == 0)
            {
                Console.WriteLine("pvp: " + _player.name + " finished no " + mode + " battle");
                return true;
            }
            bool isWin = finish.IsWin == 1;
            ResPvpFinishMessage res = new ResPvpFinishMessage();
            res.SystemType = finish.SystemType;
            res.IsWin = finish.IsWin;
            if (isWin) pvp.winTimes++; else pvp.loseTimes++;
            _state.RecordCharacterFight(_player, isWin); // the character wins ranking
            if (mode == SystemType.LimitArena)
            {
                pvp.winTimes = isWin ? pvp.winTimes : 0;
                pvp.maxWinTimes = Math.Max(pvp.maxWinTimes, pvp.winTimes);
                if (isWin)
                {
                    foreach (LimitArenaReward reward in _state.Config.limitArenaRewardSetting.GetConfigById(1).BattleReward)
                    {
                        res.GetReward().Add(GameServerState.NewItemInfo(reward.id, reward.num));
                    }
                }
            }
            else if (mode == SystemType.Warriors)
            {
                res.Gain = isWin ? GameServerState.WarriorsScore : -Math.Min(pvp.score, GameServerState.WarriorsScore);
                pvp.score += res.Gain;
                res.GetReward().Add(GameServerState.NewItemInfo(31001, isWin ? GameServerState.WarriorsWinReward : GameServerState.WarriorsWinReward / 2));
            }
            else if (isWin)
            {
                res.Gain = RobButterflies(pvp.opponentId);
            }
            pvp.opponentId = 0;
            if (res.GetReward().Count > 0)
            {
                GiveItems(res.GetReward());
            }
            SendPvpInfo(mode);
            Send(res);
            return true;
        }
        return false;
    }

    // takes the robbed share of the opponent's butterflies for the playing player
    private int RobButterflies(long opponentId)
    {
        int robbed;
        GameServerPlayer opponent = _state.FindPlayerById(opponentId);
        lock (opponent)
        {
            robbed = opponent.butterflyCount * GameServerState.ButterflyRobShare / 100;
            opponent.butterflyCount -= robbed;
        }
        ChangeAttribute(PlayerAttributeType.Butterfly, _player.butterflyCount + robbed);
        return robbed;
    }

    private int PvpLeftTimes(SystemType mode, GameServerPvp pvp)
    {
        if (mode == SystemType.LimitArena)
        {
            return _state.Config.limitArenaSetting.GetConfigById(1).MaxLose - pvp.loseTimes;
        }
        return (mode == SystemType.Warriors ? GameServerState.WarriorsTimesADay : GameServerState.ButterflyTimesADay) - pvp.usedTimes;
    }

    private void SendPvpInfo(SystemType mode)
    {
        GameServerPvp pvp = _state.GetPvp(_player, mode);
        ResPvpInfoMessage res = new ResPvpInfoMessage();
        res.SystemType = (int)mode;
        res.LeftTimes = PvpLeftTimes(mode, pvp);
        res.Score = pvp.score;
        res.WinTimes = pvp.winTimes;
        res.LoseTimes = pvp.loseTimes;
        res.MaxWinTimes = pvp.maxWinTimes;
        DayOfWeek day = _state.Now.DayOfWeek;
        if (mode == SystemType.LimitArena)
        {
            LimitArenaRules[] rules = _state.Config.limitArenaSetting.GetConfigById(1).Rules;
            res.Period = Array.Find(rules, r => r.day == (int)day).type;
        }
        else if (mode == SystemType.Warriors)
        {
            res.Period = (int)(day == DayOfWeek.Saturday || day == DayOfWeek.Sunday ? WarriorsMgr.TimeSlot.SeasonGames : WarriorsMgr.TimeSlot.PreseasonGames);
        }
        Send(res);
    }
}
