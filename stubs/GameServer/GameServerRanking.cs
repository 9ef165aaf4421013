// Stand-in for the game server's rankings, computed when asked from the players it keeps on the asking
// player's server: player level (by level, then exp), player fight power and the fight power of each
// character (the stand-in keeps no character's growth or equipment, so every player's fight power is the
// same 0 and the level decides), the characters' win rates (the stand-in records no battles: no character
// has fought), and the gang battle (the gangs of the server's finished gang battle). The weekly ranks that the
// client never asks for (character wins, gang battle) come at game start.
using System;
using System.Collections.Generic;
using System.Linq;

public partial class GameServerState
{
    public const int RechargeRankDays = 7;
    public const int RechargeRankSize = 20; // the names a recharge ranking lists

    private Dictionary<long, KeyValuePair<DateTime, int>> _todayRecharges = new Dictionary<long, KeyValuePair<DateTime, int>>(); // by player id: the day, its recharge

    /// <summary>A paid recharge of the player (money in 1/100 yuan): its total grows, and the day's.</summary>
    public void Recharge(GameServerPlayer player, int money)
    {
        DateTime today = Now.Date;
        lock (_lock)
        {
            player.charge += money;
            _todayRecharges[player.playerId] = new KeyValuePair<DateTime, int>(today, TodayRecharge(player, today) + money);
        }
    }

    /// <summary>What the player recharged on the day.</summary>
    public int TodayRecharge(GameServerPlayer player, DateTime today)
    {
        lock (_lock)
        {
            KeyValuePair<DateTime, int> recharge;
            return _todayRecharges.TryGetValue(player.playerId, out recharge) && recharge.Key == today ? recharge.Value : 0;
        }
    }

    /// <summary>The players of a server, best first by level then exp (the earlier made first among equals).</summary>
    public List<GameServerPlayer> RankPlayersByLevel(int serverId)
    {
        List<GameServerPlayer> players = new List<GameServerPlayer>();
        lock (_lock)
        {
            foreach (GameServerAccount account in _accounts.Values)
            {
                GameServerPlayer player;
                if (account.players.TryGetValue(serverId, out player))
                {
                    players.Add(player);
                }
            }
        }
        players.Sort((a, b) => a.level != b.level ? b.level.CompareTo(a.level)
            : a.exp != b.exp ? b.exp.CompareTo(a.exp) : a.playerId.CompareTo(b.playerId));
        return players;
    }
}

public partial class GameServerConnection
{
    // the weekly ranks, at game start
    private void StartRanking()
    {
        ResCharacterRankingDataMessage characterWins = new ResCharacterRankingDataMessage();
        characterWins.WeekComment = string.Empty;
        foreach (int characterId in _state.Config.rankingSetting.GetConfigById(1).CharacterOrder)
        {
            CharacterRankingBean bean = new CharacterRankingBean();
            bean.CharacterId = characterId;
            characterWins.GetCharacterRankingData().Add(bean);
        }
        Send(characterWins);

        Send(_state.GetGangBattleRanking(_player.serverId, _player.playerId));

        ResSyncRechargeRankMessage recharge = new ResSyncRechargeRankMessage();
        DateTime start = DateTimeOffset.FromUnixTimeMilliseconds(_state.OpenTime).LocalDateTime.Date;
        DateTime now = _state.Now;
        recharge.Recharge = new RechargeRankDate();
        recharge.Recharge.Type = now < start.AddDays(GameServerState.RechargeRankDays) ? (int)RechargeRankMgr.OpenType.Open : (int)RechargeRankMgr.OpenType.Close;
        recharge.Recharge.StartTime = start.ToString(RetrieveMgr.DATE_FORMAT);
        recharge.Recharge.EndTime = start.AddDays(GameServerState.RechargeRankDays - 1).ToString(RetrieveMgr.DATE_FORMAT);
        recharge.Recharge.TodayLeftTime = (int)(now.Date.AddDays(1) - now).TotalSeconds;
        recharge.Consume = new RechargeRankDate();
        Send(recharge);
    }

    private bool HandleRanking(Message message)
    {
        if (message is ReqRankingDataMessage)
        {
            OnRankingData((RankType)((ReqRankingDataMessage)message).Type);
        }
        else if (message is ReqRankPlayerInfoMessage)
        {
            OnRankPlayerInfo(((ReqRankPlayerInfoMessage)message).PlayerId);
        }
        else if (message is ReqRechargeRankListMessage)
        {
            OnRechargeRankList();
        }
        else
        {
            return false;
        }
        return true;
    }

    private void OnRankingData(RankType type)
    {
        List<GameServerPlayer> players = _state.RankPlayersByLevel(_player.serverId);
        int selfRank = players.FindIndex(player => player.playerId == _player.playerId) + 1;
        if (type == RankType.PlayerLevel)
        {
            ResPlayerLevelRankDataMessage reply = new ResPlayerLevelRankDataMessage();
            reply.Rank = selfRank;
            for (int i = 0; i < players.Count; i++)
            {
                GameServerPlayer player = players[i];
                PlayerLevelRankBean bean = new PlayerLevelRankBean();
                bean.PlayerId = player.playerId;
                bean.PlayerName = player.name;
                bean.VipLevel = player.vipLevel;
                bean.GangName = string.Empty;
                bean.CharacterId = DefaultCharacter();
                bean.GrowthLevel = _state.Config.characterConfig.GetConfigById(bean.CharacterId).GrowthLevel;
                bean.PlayerLevel = player.level;
                bean.Rank = i + 1;
                reply.GetPlayerLevelRankBean().Add(bean);
            }
            Send(reply);
        }
        else if (type == RankType.PlayerPower)
        {
            ResPlayerFightingRankDataMessage reply = new ResPlayerFightingRankDataMessage();
            reply.Rank = selfRank;
            foreach (GameServerPlayer player in players)
            {
                PlayerFightingRankBean bean = new PlayerFightingRankBean();
                bean.PlayerId = player.playerId;
                bean.PlayerName = player.name;
                bean.VipLevel = player.vipLevel;
                bean.GangName = string.Empty;
                bean.CharacterId = DefaultCharacter();
                bean.GrowthLevel = _state.Config.characterConfig.GetConfigById(bean.CharacterId).GrowthLevel;
                reply.GetPlayerFightingRankBean().Add(bean);
            }
            Send(reply);
        }
        else if (type == RankType.CharacterPower)
        {
            // each character's best player: every player has only the character it starts with
            ResCharacterFightingRankDataMessage reply = new ResCharacterFightingRankDataMessage();
            if (players.Count > 0)
            {
                CharacterFightingRankBean bean = new CharacterFightingRankBean();
                bean.PlayerId = players[0].playerId;
                bean.PlayerName = players[0].name;
                bean.VipLevel = players[0].vipLevel;
                bean.GangName = string.Empty;
                bean.CharacterId = DefaultCharacter();
                bean.GrowthLevel = _state.Config.characterConfig.GetConfigById(bean.CharacterId).GrowthLevel;
                reply.GetCharacterFightingRankBean().Add(bean);
            }
            Send(reply);
        }
    }

    // the character every player starts with
    private int DefaultCharacter()
    {
        return _state.Config.characterSetting.GetConfigById(1).DefaultFightCharacter;
    }

    private void OnRankPlayerInfo(long playerId)
    {
        GameServerPlayer found = _state.RankPlayersByLevel(_player.serverId).Find(player => player.playerId == playerId);
        if (found == null)
        {
            return;
        }
        ResRankPlayerInfoMessage reply = new ResRankPlayerInfoMessage();
        reply.PlayerSyncInfo = found.ToSyncInfo();
        reply.PlayerSyncInfo.OfflineTime = _state.FindOnline(playerId) != null ? -1 : 0;
        Send(reply);
    }

    // the recharge ranking of the day and of the whole ranking: the names of those who recharged, most first
    private void OnRechargeRankList()
    {
        DateTime today = _state.Now.Date;
        List<GameServerPlayer> players = _state.RankPlayersByLevel(_player.serverId);
        ResRechargeRankListMessage reply = new ResRechargeRankListMessage();
        reply.GetRankInfo().Add(NewRechargeRank(RechargeRankMgr.ContentType.RechargeOneDay, players, player => _state.TodayRecharge(player, today)));
        reply.GetRankInfo().Add(NewRechargeRank(RechargeRankMgr.ContentType.RechargeAll, players, player => player.charge));
        Send(reply);
    }

    // the ranking by the money; the asking player's rank, and his money (when not listed: what he lacks to be)
    private RechargeRankBean NewRechargeRank(RechargeRankMgr.ContentType type, List<GameServerPlayer> players, Func<GameServerPlayer, int> money)
    {
        List<GameServerPlayer> ranked = players.Where(player => money(player) > 0).OrderByDescending(money).ToList(); // among equals, as they rank by level
        if (ranked.Count > GameServerState.RechargeRankSize)
        {
            ranked.RemoveRange(GameServerState.RechargeRankSize, ranked.Count - GameServerState.RechargeRankSize);
        }
        RechargeRankBean bean = new RechargeRankBean();
        bean.Type = (int)type;
        bean.MyRank = ranked.FindIndex(player => player.playerId == _player.playerId) + 1;
        int mine = money(_player);
        bool isFull = ranked.Count == GameServerState.RechargeRankSize;
        bean.ImproveMoney = bean.MyRank > 0 ? mine : (isFull ? money(ranked[ranked.Count - 1]) - mine + 1 : 1);
        foreach (GameServerPlayer player in ranked)
        {
            bean.GetRankNameList().Add(player.name);
        }
        return bean;
    }
}
