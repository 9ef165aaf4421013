// Stand-in for the game server's rankings, computed when asked from the players it keeps on the asking
// player's server: player level (by level, then exp), player fight power and each character's best player by
// its fight power (the power as the game computes it, Character.UpdateAttributes: the characters' pieces as the
// equipment store keeps them, their stage and growth; a player's is his characters' sum; among equals the level
// decides), the characters' win rates (the arena's and the PvP modes' battles: each battle counts for each of the
// player's characters) and the gang battle (the gangs that applied, by their score once the battle is finished).
// The recharge ranking's reward tiers come with its dates at game start (the stand-in never pays them).
// The weekly ranks that the client never asks for (character wins, gang battle) come at game start and again
// to the players online on the server when they change.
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

    private Dictionary<int, Dictionary<int, int[]>> _characterFights = new Dictionary<int, Dictionary<int, int[]>>(); // by server id, then character id: fights, wins

    /// <summary>A battle against another player: it counts for each of the player's characters, and the players online on his server hear the character wins.</summary>
    public void RecordCharacterFight(GameServerPlayer player, bool isWin)
    {
        lock (_lock)
        {
            Dictionary<int, int[]> fights;
            if (!_characterFights.TryGetValue(player.serverId, out fights))
            {
                fights = new Dictionary<int, int[]>();
                _characterFights.Add(player.serverId, fights);
            }
            foreach (int characterId in GetCharacters(player).Keys)
            {
                int[] counts;
                if (!fights.TryGetValue(characterId, out counts))
                {
                    counts = new int[2];
                    fights.Add(characterId, counts);
                }
                counts[0]++;
                counts[1] += isWin ? 1 : 0;
            }
            foreach (GameServerPlayer online in FindOnlinePlayers(player.serverId))
            {
                SendToPlayer(online.playerId, CharacterWinRanking(player.serverId));
            }
        }
    }

    /// <summary>The characters of the ranking setting with their fights on the server: their share of all fights and their win rate (ten-thousandths).</summary>
    public ResCharacterRankingDataMessage CharacterWinRanking(int serverId)
    {
        lock (_lock)
        {
            Dictionary<int, int[]> fights;
            _characterFights.TryGetValue(serverId, out fights);
            int total = fights == null ? 0 : fights.Values.Sum(counts => counts[0]);
            ResCharacterRankingDataMessage ranking = new ResCharacterRankingDataMessage();
            ranking.WeekComment = string.Empty;
            foreach (int characterId in _config.rankingSetting.GetConfigById(1).CharacterOrder)
            {
                int[] counts;
                CharacterRankingBean bean = new CharacterRankingBean();
                bean.CharacterId = characterId;
                if (fights != null && fights.TryGetValue(characterId, out counts))
                {
                    bean.FightTime = counts[0];
                    bean.FightTimeRatio = counts[0] * 10000 / total;
                    bean.WinRatio = counts[1] * 10000 / counts[0];
                }
                ranking.GetCharacterRankingData().Add(bean);
            }
            return ranking;
        }
    }

    /// <summary>A character's fight power as the game computes it (GetFightAbility): its attributes weighed by the global
    /// setting's fight ability factors.</summary>
    public float CharacterPower(long playerId, CharacterBaseInfo character)
    {
        CharacterAttributes attributes = AttributesOf(GetCharacterEquips(playerId, character.CharId), character.StageLevel, character.GrowthLevel);
        AttributeFightAbilityFactor factor = _config.globalSetting.GetConfigById(1).FightAbilityFactor;
        return attributes.atk * factor.atk * (1 + attributes.crit * factor.crit) + attributes.def * factor.def
            + attributes.hp * factor.hp + attributes.sta * factor.sta;
    }

    /// <summary>A character's attributes as the game computes them (Character.UpdateAttributes): the stage attributes of its
    /// pieces (equipment rank-up table) times their level, crit added, times its growth ratio.</summary>
    public CharacterAttributes AttributesOf(List<EquipInfo> equips, int stage, int growthLevel)
    {
        CharacterAttributes attributes = new CharacterAttributes();
        foreach (EquipInfo equip in equips)
        {
            EquipmentRankupConfig config = _config.equipStageConfig.FindConfigById(EquipmentRankupConfig.GetConfigId(equip.EquipmentId, equip.Stage));
            if (config == null || config.Attributes == null)
            {
                continue;
            }
            attributes.hp += config.Attributes.hp * equip.Level;
            attributes.mp += config.Attributes.mp * equip.Level;
            attributes.atk += config.Attributes.atk * equip.Level;
            attributes.def += config.Attributes.def * equip.Level;
            attributes.sta += config.Attributes.sta * equip.Level;
            attributes.crit += config.Attributes.crit;
        }
        float growthRatio = Character.GetGrowthRatio(stage, growthLevel) * 0.01f;
        attributes.hp *= growthRatio;
        attributes.mp *= growthRatio;
        attributes.atk *= growthRatio;
        attributes.def *= growthRatio;
        attributes.sta *= growthRatio;
        return attributes;
    }

    /// <summary>A player's fight power as the game computes it (MainPlayer.UpdateFightAbility): his characters' sum, in the character table's order.</summary>
    public float PlayerPower(GameServerPlayer player)
    {
        lock (_lock)
        {
            Dictionary<int, CharacterBaseInfo> characters = GetCharacters(player);
            float power = 0f;
            foreach (CharacterConfig config in _config.characterConfig.Configs.Values)
            {
                CharacterBaseInfo character;
                if (characters.TryGetValue(config.Id, out character))
                {
                    power += CharacterPower(player.playerId, character);
                }
            }
            return power;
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

    /// <summary>The players of a server, best first by fight power as the client shows it; among equals, as they rank by level.</summary>
    public List<GameServerPlayer> RankPlayersByPower(int serverId)
    {
        return RankPlayersByLevel(serverId).OrderByDescending(player => MathUtil.RoundToInt(PlayerPower(player))).ToList();
    }

    /// <summary>Midnight: each player earns the ranking points of his ranks in fight power and level (the rankingAward
    /// table), kept until he takes them; the players online hear of theirs.</summary>
    public void SettleRankPoints()
    {
        foreach (int serverId in _serverIds)
        {
            List<GameServerPlayer> byPower = RankPlayersByPower(serverId);
            List<GameServerPlayer> byLevel = RankPlayersByLevel(serverId);
            foreach (GameServerPlayer player in byLevel)
            {
                int powerRank = byPower.IndexOf(player) + 1, levelRank = byLevel.IndexOf(player) + 1;
                lock (_lock)
                {
                    foreach (RankingAward award in _config.rankingAward.ConfigList)
                    {
                        player.rankAwardPoint += (powerRank >= award.MinRank && powerRank <= award.MaxRank ? award.FightingRankingPoint : 0)
                            + (levelRank >= award.MinRank && levelRank <= award.MaxRank ? award.LevelRankingPoint : 0);
                    }
                }
                GameServerConnection connection = FindOnline(player.playerId);
                if (connection != null)
                {
                    connection.SendRankPoint();
                }
            }
        }
    }
}

public partial class GameServerConnection
{
    // the weekly ranks as they stand, at game start
    private void StartRanking()
    {
        SendRankPoint();
        Send(_state.CharacterWinRanking(_player.serverId));
        Send(_state.GetGangBattleRanking(_player.serverId, _player.playerId));

        ResSyncRechargeRankMessage recharge = new ResSyncRechargeRankMessage();
        DateTime start = DateTimeOffset.FromUnixTimeMilliseconds(_state.OpenTime).LocalDateTime.Date;
        DateTime now = _state.Now;
        recharge.Recharge = new RechargeRankDate();
        recharge.Recharge.Type = now < start.AddDays(GameServerState.RechargeRankDays) ? (int)RechargeRankMgr.OpenType.Open : (int)RechargeRankMgr.OpenType.Close;
        recharge.Recharge.StartTime = start.ToString(RetrieveMgr.DATE_FORMAT);
        recharge.Recharge.EndTime = start.AddDays(GameServerState.RechargeRankDays - 1).ToString(RetrieveMgr.DATE_FORMAT);
        recharge.Recharge.TodayLeftTime = (int)(now.Date.AddDays(1) - now).TotalSeconds;
        recharge.Recharge.SetDayReward(new List<RankingReward> { RechargeRankReward("1", 1, 1, 100), RechargeRankReward("2-3", 2, 3, 50) });
        recharge.Recharge.SetSumReward(new List<RankingReward> { RechargeRankReward("1", 1, 1, 500), RechargeRankReward("2-3", 2, 3, 200) });
        recharge.Consume = new RechargeRankDate();
        Send(recharge);
    }

    // the soul that the ranks from first to last get
    private static RankingReward RechargeRankReward(string tag, int first, int last, int soul)
    {
        RankingReward reward = new RankingReward();
        reward.Tag = tag;
        reward.SetLevel(new List<int> { first, last });
        reward.SetReward(new List<ItemInfo> { GameServerState.NewItemInfo((int)PlayerAttributeType.Soul, soul) });
        return reward;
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
        else if (message is ReqRankRewardMessage)
        {
            OnRankReward();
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
                bean.GangName = _state.GangNameOf(player.playerId);
                CharacterBaseInfo strongest = StrongestCharacter(player);
                bean.CharacterId = strongest.CharId;
                bean.StageLevel = strongest.StageLevel;
                bean.GrowthLevel = strongest.GrowthLevel;
                bean.PlayerLevel = player.level;
                bean.Rank = i + 1;
                reply.GetPlayerLevelRankBean().Add(bean);
            }
            Send(reply);
        }
        else if (type == RankType.PlayerPower)
        {
            List<GameServerPlayer> ranked = _state.RankPlayersByPower(_player.serverId);
            ResPlayerFightingRankDataMessage reply = new ResPlayerFightingRankDataMessage();
            reply.Rank = ranked.FindIndex(player => player.playerId == _player.playerId) + 1;
            foreach (GameServerPlayer player in ranked)
            {
                CharacterBaseInfo strongest = StrongestCharacter(player);
                PlayerFightingRankBean bean = new PlayerFightingRankBean();
                bean.PlayerId = player.playerId;
                bean.PlayerName = player.name;
                bean.VipLevel = player.vipLevel;
                bean.GangName = _state.GangNameOf(player.playerId);
                bean.CharacterId = strongest.CharId;
                bean.StageLevel = strongest.StageLevel;
                bean.GrowthLevel = strongest.GrowthLevel;
                bean.Fighting = MathUtil.RoundToInt(_state.PlayerPower(player));
                reply.GetPlayerFightingRankBean().Add(bean);
            }
            Send(reply);
        }
        else if (type == RankType.CharacterPower)
        {
            // each character's best player by that character's fight power (among equals, as they rank by level)
            ResCharacterFightingRankDataMessage reply = new ResCharacterFightingRankDataMessage();
            foreach (int characterId in _state.Config.rankingSetting.GetConfigById(1).CharacterOrder)
            {
                GameServerPlayer best = null;
                CharacterBaseInfo bestCharacter = null;
                int bestPower = 0;
                foreach (GameServerPlayer player in players)
                {
                    CharacterBaseInfo character;
                    if (_state.GetCharacters(player).TryGetValue(characterId, out character))
                    {
                        int power = MathUtil.RoundToInt(_state.CharacterPower(player.playerId, character));
                        if (best == null || power > bestPower)
                        {
                            best = player;
                            bestCharacter = character;
                            bestPower = power;
                        }
                    }
                }
                if (best != null)
                {
                    CharacterFightingRankBean bean = new CharacterFightingRankBean();
                    bean.PlayerId = best.playerId;
                    bean.PlayerName = best.name;
                    bean.VipLevel = best.vipLevel;
                    bean.GangName = _state.GangNameOf(best.playerId);
                    bean.CharacterId = characterId;
                    bean.StageLevel = bestCharacter.StageLevel;
                    bean.GrowthLevel = bestCharacter.GrowthLevel;
                    bean.Fighting = bestPower;
                    reply.GetCharacterFightingRankBean().Add(bean);
                }
            }
            Send(reply);
        }
    }

    /// <summary>The ranking points the player has to take.</summary>
    public void SendRankPoint()
    {
        ResPlayerRankPointMessage point = new ResPlayerRankPointMessage();
        point.Point = _player.rankAwardPoint;
        Send(point);
    }

    // the points taken: his ranking shop's currency grows by them
    private void OnRankReward()
    {
        int point = _player.rankAwardPoint;
        _player.rankAwardPoint = 0;
        ChangeAttribute(PlayerAttributeType.RankPoint, _player.rankPoint + point);
        SendRankPoint();
        Send(new ResRankRewardMessage());
    }

    // the player's character of the highest fight power (the first in the character table's order among equals), as the client picks it
    private CharacterBaseInfo StrongestCharacter(GameServerPlayer player)
    {
        Dictionary<int, CharacterBaseInfo> characters = _state.GetCharacters(player);
        CharacterBaseInfo strongest = null;
        float strongestPower = 0f;
        foreach (CharacterConfig config in _state.Config.characterConfig.Configs.Values)
        {
            CharacterBaseInfo character;
            if (characters.TryGetValue(config.Id, out character))
            {
                float power = _state.CharacterPower(player.playerId, character);
                if (strongest == null || power > strongestPower)
                {
                    strongest = character;
                    strongestPower = power;
                }
            }
        }
        return strongest;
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
        reply.PlayerSyncInfo.VipLevel = found.vipLevel;
        reply.PlayerSyncInfo.Fighting = MathUtil.RoundToInt(_state.PlayerPower(found)); // his power and characters, as the other player's info shows them
        foreach (CharacterBaseInfo character in _state.GetCharacters(found).Values)
        {
            reply.PlayerSyncInfo.GetCharacterSyncInfo().Add(new CharacterSyncInfo { CharacterId = character.CharId, StageLevel = character.StageLevel,
                GrowthLevel = character.GrowthLevel, Fighting = MathUtil.RoundToInt(_state.CharacterPower(found.playerId, character)) });
        }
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
