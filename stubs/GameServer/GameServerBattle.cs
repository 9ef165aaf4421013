// Stand-in for the game server's story level results: the client reports each finished level
// (ReqLevelFinishMessage); the server keeps, per player, the stars won on each level difficulty and
// pays a won level's reward (its exp and money in the game's level difficulty table) into the
// player's record, less its health cost (Cost, which the client checks before it starts the level), which reaches the client as ResPlayerAttributeChangeMessage. At game start the player gets
// back the stars of every level difficulty he won (ResLevelInfosMessage). A level won with the stars the global
// setting's SweepNeed asks can be swept (ReqCleanLevelMessage): each time costs the level's health and one sweep
// ticket (LevelSetting.SweepNeedItem; when asked, SweepNeedSoul soul for each missing ticket) and pays its reward.
// A battle's start (ReqBattleAttributeMessage) gets the battle attributes of the characters the server puts in it
// (ResBattleAttributeMessage), each computed as the game computes a character's: an unlimit's boss (its config's Opponent of the
// player's boss type: his own first pieces at level 1 and his growth level, stage 0); in a battle against another player (the
// arena's, limit arena's, warriors', butterfly's and top arena's opponent, the robbed cart's owner) both players' characters, from
// the pieces, stage and growth the stand-in keeps; in every battle the player's own characters so, with the assist skills he takes
// in, and in a story level the character it lends him (its level difficulty's TempCharacter, a row of the character table) from its own first pieces.
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public partial class GameServerState
{
    private Dictionary<long, Dictionary<int, List<int>>> _levelStars = new Dictionary<long, Dictionary<int, List<int>>>(); // player id -> level difficulty id -> stars
    private Dictionary<int, JObject> _levelDifficulties;

    /// <summary>Records a won level's stars (added to those won before); returns the level difficulty's row of the game's table, or null.</summary>
    public JObject RecordLevelWon(long playerId, int levelDifficultId, List<int> stars)
    {
        lock (_lock)
        {
            Dictionary<int, List<int>> levels;
            if (!_levelStars.TryGetValue(playerId, out levels))
            {
                levels = new Dictionary<int, List<int>>();
                _levelStars[playerId] = levels;
            }
            List<int> won;
            if (!levels.TryGetValue(levelDifficultId, out won))
            {
                won = new List<int>();
                levels[levelDifficultId] = won;
            }
            foreach (int star in stars)
            {
                if (!won.Contains(star))
                {
                    won.Add(star);
                }
            }
            if (_levelDifficulties == null)
            {
                _levelDifficulties = new Dictionary<int, JObject>();
                foreach (JObject row in JObject.Parse(Resources.Load<TextAsset>("ConfigObj").text)["levelDifficultyConfig"]["_configList"])
                {
                    _levelDifficulties[(int)row["_id"]] = row;
                }
            }
            JObject config;
            _levelDifficulties.TryGetValue(levelDifficultId, out config);
            return config;
        }
    }

    /// <summary>A character's battle attributes as the game computes them (AttributesOf) from its pieces, stage and growth.</summary>
    public CharacterAttributeInfo BattleAttributesOf(List<EquipInfo> equips, int characterId, int stage, int growthLevel)
    {
        CharacterConfig config = _config.characterConfig.GetConfigById(characterId);
        CharacterAttributes attributes = AttributesOf(equips, stage, growthLevel);
        return new CharacterAttributeInfo() { CharacterId = characterId, Stage = stage, GrowthLevel = growthLevel,
            Hp = (int)attributes.hp, MaxHp = (int)attributes.hp, Mp = (int)attributes.mp, Sta = (int)attributes.sta,
            Atk = (int)attributes.atk, Def = (int)attributes.def, Crit = (int)(attributes.crit * 10000),
            MaxTenacity = (int)(attributes.sta * config.Tough * 0.0001f), MaxFloatingValue = (int)config.FloatingValue,
            SpRecoverInterval = (int)config.SpRecoverInterval };
    }

    /// <summary>The battle attributes of each of the player's characters, from the pieces, stage and growth kept for them.</summary>
    public List<CharacterAttributeInfo> BattleAttributesOf(GameServerPlayer player)
    {
        List<CharacterAttributeInfo> attributes = new List<CharacterAttributeInfo>();
        lock (_lock)
        {
            foreach (CharacterBaseInfo character in GetCharacters(player).Values)
            {
                attributes.Add(BattleAttributesOf(GetCharacterEquips(player.playerId, character.CharId), character.CharId, character.StageLevel, character.GrowthLevel));
            }
        }
        return attributes;
    }

    /// <summary>Every level difficulty a player has won, with its stars.</summary>
    public ResLevelInfosMessage GetLevelInfos(long playerId)
    {
        lock (_lock)
        {
            ResLevelInfosMessage infos = new ResLevelInfosMessage();
            Dictionary<int, List<int>> levels;
            if (_levelStars.TryGetValue(playerId, out levels))
            {
                foreach (KeyValuePair<int, List<int>> level in levels)
                {
                    ClearanceInfo info = new ClearanceInfo();
                    info.SetEvaluateStars(new List<int>(level.Value));
                    infos.GetLevelDifficultIds().Add(level.Key);
                    infos.GetClearanceInfos().Add(info);
                }
            }
            return infos;
        }
    }

    /// <summary>The stars a player has won on a level difficulty, null when he never won it.</summary>
    public List<int> GetLevelStars(long playerId, int levelDifficultId)
    {
        lock (_lock)
        {
            Dictionary<int, List<int>> levels;
            List<int> stars;
            if (_levelStars.TryGetValue(playerId, out levels) && levels.TryGetValue(levelDifficultId, out stars))
            {
                return new List<int>(stars);
            }
            return null;
        }
    }
}

public partial class GameServerConnection
{
    private void SendLevelInfos()
    {
        Send(_state.GetLevelInfos(_player.playerId));
    }

    private bool HandleBattle(Message message)
    {
        if (message is ReqBattleAttributeMessage)
        {
            Send(BattleAttributes((ReqBattleAttributeMessage)message));
            return true;
        }
        if (message is ReqCleanLevelMessage)
        {
            Send(CleanLevel((ReqCleanLevelMessage)message));
            return true;
        }
        ReqLevelFinishMessage finish = message as ReqLevelFinishMessage;
        if (finish == null)
        {
            return false;
        }
        if (finish.IsSuccess == 0)
        {
            return true; // a lost level changes nothing
        }
        JObject config = _state.RecordLevelWon(_player.playerId, finish.LevelDifficultId, finish.GetEvaluateStars());
        if (config != null)
        {
            ChangeAttribute(PlayerAttributeType.Health, Mathf.Max(0, _player.health - (int)config["_cost"]));
            AddExp((int)config["_exp"]);
            ChangeAttribute(PlayerAttributeType.Gold, _player.gold + (int)config["_money"]);
        }
        SendDeathPower(); // the stars won pay for death power
        return true;
    }

    private ResBattleAttributeMessage BattleAttributes(ReqBattleAttributeMessage request)
    {
        ResBattleAttributeMessage res = new ResBattleAttributeMessage();
        GameServerModes modes = _state.GetModes(_player);
        UnlimitFightBaseInfo info;
        lock (modes)
        {
            if (request.SystemType == (int)BattleSystemType.Unlimit && modes.unlimits.TryGetValue(request.LevelId, out info))
            {
                UnlimitFightConfig unlimit = _state.Config.unlimitFightConfig.GetConfigById(request.LevelId);
                CharacterConfig config = _state.Config.characterConfig.GetConfigById(unlimit.Opponent[info.BossType].charId);
                res.GetEnemyAttributes().Add(_state.BattleAttributesOf(GameServerState.NewEquips(config.Id), config.Id, 0, config.GrowthLevel));
            }
        }
        res.GetPlayerAttributes().AddRange(_state.BattleAttributesOf(_player));
        lock (_player)
        {
            foreach (CharacterAttributeInfo character in res.GetPlayerAttributes())
            {
                foreach (int assist in _state.GetAssistSkills(_player.playerId)) // the assist skills he takes into battle, at their base level
                {
                    character.GetActiveSkills().Add(new SkillInfo() { SkillId = _state.Config.assistConfigs.GetConfigById(assist).SkillId });
                }
            }
        }
        LevelConfig level = request.SystemType == (int)BattleSystemType.Mission ? _state.Config.levelConfig.FindConfigById(request.LevelId) : null;
        foreach (int difficulty in level != null ? new[] { level.Normal, level.Hard, level.Death } : new int[0])
        {
            LevelDifficultyConfig config = _state.Config.levelDifficultyConfig.FindConfigById(difficulty);
            if (config != null && config.TempCharacter != 0) // the character the story level lends him: its own first pieces, stage 0
            {
                res.GetPlayerAttributes().Add(_state.BattleAttributesOf(GameServerState.NewEquips(config.TempCharacter), config.TempCharacter, 0,
                    _state.Config.characterConfig.GetConfigById(config.TempCharacter).GrowthLevel));
            }
        }
        long opponentId = PvpOpponentId((BattleSystemType)request.SystemType);
        if (opponentId != 0)
        {
            res.GetEnemyAttributes().AddRange(_state.BattleAttributesOf(_state.FindPlayerById(opponentId)));
        }
        return res;
    }

    // the other player of the player's battle of that mode going on (the one its challenge picked), 0 when it is no such battle
    private long PvpOpponentId(BattleSystemType type)
    {
        switch (type)
        {
            case BattleSystemType.Arena:
                return _state.GetArena(_player).opponentId;
            case BattleSystemType.LimitArena:
                return _state.GetPvp(_player, SystemType.LimitArena).opponentId;
            case BattleSystemType.Warriors:
                return _state.GetPvp(_player, SystemType.Warriors).opponentId;
            case BattleSystemType.Butterfly:
                return _state.GetPvp(_player, SystemType.Butterfly).opponentId;
            case BattleSystemType.TopArena:
                return _state.GetTopArena(_player).opponentId;
            case BattleSystemType.Escort:
                GameServerCart cart = _state.GetEscort(_player).robbing;
                return cart != null ? cart.ownerId : 0;
        }
        return 0;
    }

    // a sweep: refused (0 times) when the level lacks the stars, the player the health, or the tickets (and the soul
    // for the missing ones when he asked to pay it); else each time's reward, paid into his record
    private ResCleanLevelMessage CleanLevel(ReqCleanLevelMessage request)
    {
        ResCleanLevelMessage res = new ResCleanLevelMessage();
        List<int> stars = _state.GetLevelStars(_player.playerId, request.LevelDifficultId);
        LevelDifficultyConfig config = _state.Config.levelDifficultyConfig.FindConfigById(request.LevelDifficultId);
        LevelSetting setting = _state.Config.levelSetting.GetConfigById(1);
        int times = request.Times;
        if (times <= 0 || config == null || stars == null || stars.Count < _state.Config.globalSetting.GetConfigById(1).SweepNeed
            || _player.health < times * config.Cost)
        {
            return res;
        }
        int tickets = Mathf.Min(times, _state.GetItemCount(_player.playerId, setting.SweepNeedItem));
        int soul = (times - tickets) * setting.SweepNeedSoul;
        if ((tickets < times && request.UseSoul == 0) || _player.soul < soul)
        {
            return res;
        }
        if (tickets > 0 && !TakeItems(new List<ItemInfo> { GameServerState.NewItemInfo(setting.SweepNeedItem, tickets) }))
        {
            return res;
        }
        ChangeAttribute(PlayerAttributeType.Soul, _player.soul - soul);
        ChangeAttribute(PlayerAttributeType.Health, _player.health - times * config.Cost);
        AddExp(times * config.Exp);
        ChangeAttribute(PlayerAttributeType.Gold, _player.gold + times * config.Money);
        res.Times = times;
        for (int i = 0; i < times; i++)
        {
            LevelRewardInfo reward = new LevelRewardInfo();
            reward.FixedRewardInfo = new FixedRewardInfo() { Exp = config.Exp, Money = config.Money };
            res.GetRewards().Add(reward);
        }
        return res;
    }
}
