// Stand-in for the game server's rankings, computed when asked from the players it keeps on the asking
// player's server: player level (by level, then exp), player fight power and the fight power of each
// character (the stand-in keeps no character's growth or equipment, so every player's fight power is the
// same 0 and the level decides), the characters' win rates (the stand-in records no battles: no character
// has fought), and the gang battle (the stand-in keeps no gangs: nobody ranks). The weekly ranks that the
// client never asks for (character wins, gang battle) come at game start.
using System;
using System.Collections.Generic;

public partial class GameServerState
{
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

        ResGangBattleRankDataMessage gangBattle = new ResGangBattleRankDataMessage();
        gangBattle.LuckyGang = new GangBattleRankBean();
        Send(gangBattle);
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
}
