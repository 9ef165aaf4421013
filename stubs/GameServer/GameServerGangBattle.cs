// Stand-in for the game server's gang battle: on each server the members of a gang apply (the setting's registration
// number a gang) while the battle takes applications; when the operators finish the battle (GameServer.FinishGangBattle)
// the gangs that applied fight in pairs in the order they applied (an odd last one is the lucky gang): each fighter
// fights the setting's challenge times, each time against the next fighter of the other gang, winning with the odds
// of the two fighters' strength (the server's random); a win scores the setting's victory score, a loss its fail score.
// The gang of the higher score wins; the gangs rank by score. Members online hear the battle's state and their gang's
// score and rank; the players online on the server, the gang battle ranking (the lucky gang apart).
using System;
using System.Collections.Generic;
using System.Linq;

public class GameServerGangBattle
{
    public GangBattleMgr.Period period = GangBattleMgr.Period.Apply;
    public List<long> gangIds = new List<long>(); // the gangs that applied, in order
    public Dictionary<long, List<GangBattleFighterInfo>> fighters = new Dictionary<long, List<GangBattleFighterInfo>>(); // by gang id
    public Dictionary<long, long> opponents = new Dictionary<long, long>(); // by gang id
}

public partial class GameServerState
{
    public const int GangBattleFightingPerLevel = 100; // a fighter's strength for each level

    private Dictionary<int, GameServerGangBattle> _gangBattles = new Dictionary<int, GameServerGangBattle>(); // by server id

    private GameServerGangBattle GetGangBattle(int serverId)
    {
        GameServerGangBattle battle;
        if (!_gangBattles.TryGetValue(serverId, out battle))
        {
            battle = new GameServerGangBattle();
            _gangBattles.Add(serverId, battle);
        }
        return battle;
    }

    private List<GangBattleFighterInfo> GangBattleFighters(GameServerGangBattle battle, long gangId)
    {
        List<GangBattleFighterInfo> list;
        return battle.fighters.TryGetValue(gangId, out list) ? list : new List<GangBattleFighterInfo>();
    }

    private int GangBattleScore(GameServerGangBattle battle, long gangId)
    {
        GangBattleSetting setting = _config.gangBattleSetting.GetConfigById(1);
        int score = 0;
        foreach (GangBattleFighterInfo fighter in GangBattleFighters(battle, gangId))
        {
            score += fighter.WinTimes * setting.VictoryScore + (fighter.FightTimes - fighter.WinTimes) * setting.FailScore;
        }
        return score;
    }

    // the battle as a member of the gang sees it, and after the battle his gang's score and rank
    private void SendGangBattle(long playerId, int serverId)
    {
        GameServerGangBattle battle = GetGangBattle(serverId);
        GameServerGang gang = FindGangOf(playerId);
        long gangId = gang == null ? 0 : gang.gangId;
        ResGangBattleInfoMessage info = new ResGangBattleInfoMessage();
        info.Period = (int)battle.period;
        info.OverLeftTime = battle.period == GangBattleMgr.Period.Apply ? (int)(Now.Date.AddDays(1) - Now).TotalSeconds : 0;
        info.SetApplyedInfos(new List<GangBattleFighterInfo>(GangBattleFighters(battle, gangId)));
        long opponentId;
        GameServerGang opponent = battle.opponents.TryGetValue(gangId, out opponentId) ? _gangs.Find(each => each.gangId == opponentId) : null;
        if (opponent != null)
        {
            info.OppGangName = opponent.name;
            info.OppGangLevel = opponent.level;
            info.SetOppApplyedInfos(new List<GangBattleFighterInfo>(GangBattleFighters(battle, opponentId)));
        }
        else
        {
            info.OppGangName = string.Empty;
        }
        bool finished = battle.period == GangBattleMgr.Period.Finish && battle.gangIds.Contains(gangId);
        info.LuckyGang = (byte)(finished && opponent == null ? 1 : 0);
        info.Success = (byte)(finished && opponent != null && GangBattleScore(battle, gangId) > GangBattleScore(battle, opponentId) ? 1 : 0);
        SendToPlayer(playerId, info);
        if (finished)
        {
            List<long> ranked = battle.gangIds.OrderByDescending(id => GangBattleScore(battle, id)).ToList(); // a tie: the earlier applicant first
            ResGangBattleScoreAndRankMessage scoreAndRank = new ResGangBattleScoreAndRankMessage();
            scoreAndRank.Score = GangBattleScore(battle, gangId);
            scoreAndRank.Rank = ranked.IndexOf(gangId) + 1;
            SendToPlayer(playerId, scoreAndRank);
            SendToPlayer(playerId, GetGangBattleRanking(serverId, playerId));
        }
    }

    /// <summary>The ranking of the server's finished gang battle as a player sees it: the gangs that fought by score (a tie:
    /// the earlier applicant first), the lucky gang apart, his gang's score and rank.</summary>
    public ResGangBattleRankDataMessage GetGangBattleRanking(int serverId, long playerId)
    {
        lock (_lock)
        {
            GameServerGangBattle battle = GetGangBattle(serverId);
            GameServerGang own = FindGangOf(playerId);
            ResGangBattleRankDataMessage ranking = new ResGangBattleRankDataMessage();
            ranking.LuckyGang = new GangBattleRankBean();
            foreach (long gangId in battle.period == GangBattleMgr.Period.Finish ? battle.gangIds.OrderByDescending(id => GangBattleScore(battle, id)) : Enumerable.Empty<long>())
            {
                GameServerGang gang = _gangs.Find(each => each.gangId == gangId);
                if (gang == null)
                {
                    continue; // broken up since
                }
                GangBattleRankBean bean = new GangBattleRankBean();
                bean.GangId = gangId;
                bean.GangName = gang.name;
                bean.GangFlag = gang.flag;
                bean.GangLevel = gang.level;
                bean.LeaderName = FindPlayerById(gang.members.Find(member => member.job == GangCaptainJob).playerId).name;
                bean.GangScore = GangBattleScore(battle, gangId);
                if (battle.opponents.ContainsKey(gangId))
                {
                    ranking.GetGangBattleRankBean().Add(bean);
                }
                else
                {
                    ranking.LuckyGang = bean;
                }
                if (gang == own)
                {
                    ranking.Score = bean.GangScore;
                    ranking.Rank = battle.opponents.ContainsKey(gangId) ? ranking.GetGangBattleRankBean().Count : 0;
                }
            }
            return ranking;
        }
    }

    /// <summary>The operators finish the server's gang battle: the gangs that applied fight, the members hear the result.</summary>
    public void FinishGangBattle(int serverId)
    {
        lock (_lock)
        {
            GameServerGangBattle battle = GetGangBattle(serverId);
            GangBattleSetting setting = _config.gangBattleSetting.GetConfigById(1);
            for (int i = 0; i + 1 < battle.gangIds.Count; i += 2)
            {
                long a = battle.gangIds[i], b = battle.gangIds[i + 1];
                battle.opponents[a] = b;
                battle.opponents[b] = a;
                GangBattleFight(battle.fighters[a], battle.fighters[b], setting.ChallengeTimes);
                GangBattleFight(battle.fighters[b], battle.fighters[a], setting.ChallengeTimes);
            }
            battle.period = GangBattleMgr.Period.Finish;
            foreach (GameServerGang gang in _gangs.FindAll(each => each.serverId == serverId))
            {
                foreach (GameServerGangMember member in gang.members)
                {
                    SendGangBattle(member.playerId, serverId);
                }
            }
            foreach (GameServerPlayer player in FindOnlinePlayers(serverId))
            {
                SendToPlayer(player.playerId, GetGangBattleRanking(serverId, player.playerId)); // the gang battle ranking as it now stands
            }
        }
    }

    // each fighter of one gang challenges the other gang's fighters in turn
    private void GangBattleFight(List<GangBattleFighterInfo> challengers, List<GangBattleFighterInfo> defenders, int times)
    {
        int next = 0;
        foreach (GangBattleFighterInfo challenger in challengers)
        {
            for (int i = 0; i < times; i++)
            {
                GangBattleFighterInfo defender = defenders[next++ % defenders.Count];
                challenger.FightTimes++;
                if (_random.Next(challenger.Fighting + defender.Fighting) < challenger.Fighting)
                {
                    challenger.WinTimes++;
                }
            }
        }
    }

    /// <summary>Answers a gang battle request of the playing player; false when the message is not the battle's.</summary>
    public bool HandleGangBattle(GameServerPlayer player, Message message)
    {
        lock (_lock)
        {
            if (message is ReqGangBattleApplyMessage)
            {
                GameServerGangBattle battle = GetGangBattle(player.serverId);
                GameServerGang gang = FindGangOf(player.playerId);
                List<GangBattleFighterInfo> fighters = gang == null ? null : GangBattleFighters(battle, gang.gangId);
                if (battle.period == GangBattleMgr.Period.Apply && gang != null && !fighters.Exists(each => each.PlayerName == player.name)
                    && fighters.Count < _config.gangBattleSetting.GetConfigById(1).RegistrationNum)
                {
                    GangBattleFighterInfo fighter = new GangBattleFighterInfo();
                    fighter.PlayerName = player.name;
                    fighter.PlayerLevel = player.level;
                    fighter.Fighting = player.level * GangBattleFightingPerLevel;
                    fighters.Add(fighter);
                    battle.fighters[gang.gangId] = fighters;
                    if (!battle.gangIds.Contains(gang.gangId))
                    {
                        battle.gangIds.Add(gang.gangId);
                    }
                    foreach (GameServerGangMember member in gang.members)
                    {
                        SendGangBattle(member.playerId, player.serverId);
                    }
                }
                else
                {
                    SendGangBattle(player.playerId, player.serverId);
                }
            }
            else if (message is ReqGangBattleInfoMessage)
            {
                SendGangBattle(player.playerId, player.serverId);
            }
            else
            {
                return false;
            }
            return true;
        }
    }
}

public partial class GameServerConnection
{
    private bool HandleGangBattle(Message message)
    {
        return _state.HandleGangBattle(_player, message);
    }
}
