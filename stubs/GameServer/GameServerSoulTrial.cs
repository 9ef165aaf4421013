// Stand-in for the game server's soul trial: each player's trial round (GameServerSoulTrial): the last trial won and whether
// its reward was taken, the opponent drawn for the next trial (a monster of the game's monster table, the weaker the
// earlier the trial, with his power as the client rates a monster), each of his characters' HP left (ten-thousandths; a character that lost a fight has none left), the restarts used
// today (SoulTrialRestartsADay, more with the VIP privilege) and whether the round was mopped. The trials are the game's SoulTrialConfig rows from
// SoulTrialSetting.FirstLevel on; the trial opens at SoulTrialSetting.NeedPlayerLevel. A fight (ReqStartSoulTrialMessage)
// starts against the drawn opponent with a character that has HP left; its end comes as ReqLevelFinishMessage with the
// trial's id: a win makes it the last trial won, its reward waiting (ReqRewardSoulTrialMessage: the trial's gold, trial
// points and energy, ResRewardResultMessage), a loss leaves the character no HP. A restart starts over from the first trial
// with every character's HP full; one more restart costs SoulTrialSetting.AddCountCost soul. A mop, once a round, wins the
// trials from the current one up to the best the player ever won at once and pays their rewards.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public partial class GameServerState
{
    public const int SoulTrialRestartsADay = 1;
    public const int SoulTrialFullHp = 10000;

    private Dictionary<long, GameServerSoulTrial> _soulTrials = new Dictionary<long, GameServerSoulTrial>(); // by player id

    public GameServerSoulTrial GetSoulTrial(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerSoulTrial trial;
            if (!_soulTrials.TryGetValue(player.playerId, out trial))
            {
                trial = new GameServerSoulTrial();
                _soulTrials.Add(player.playerId, trial);
            }
            if (trial.day != Now.Date)
            {
                trial.day = Now.Date;
                trial.usedRestarts = 0;
            }
            return trial;
        }
    }
}

/// <summary>A player's soul trial round on the stand-in.</summary>
public class GameServerSoulTrial
{
    public int maxId; // the last trial won this round, 0 none
    public int reward; // 1: its reward taken
    public int bestId; // the best trial ever won: what a mop reaches
    public int moped;
    public int usedRestarts;
    public DateTime day;
    public int points; // the trial points won
    public SoulTrialOppenentInfo opponent; // drawn for the next trial, or null
    public int fightId; // the trial being fought, 0 none
    public int fightCharacter;
    public Dictionary<int, int> hp = new Dictionary<int, int>(); // character id -> HP left, full when missing
}

public partial class GameServerConnection
{
    private void StartSoulTrial()
    {
        GameServerSoulTrial trial = _state.GetSoulTrial(_player);
        SendSoulTrialInfo(trial);
        ResSoulTrialHpMessage hp = new ResSoulTrialHpMessage();
        hp.SetSoulTrialHp(SoulTrialHps(trial));
        Send(hp);
        if (trial.opponent != null)
        {
            ResSoulTrialOppenentMessage res = new ResSoulTrialOppenentMessage();
            res.SoulTrialOppenent = trial.opponent;
            Send(res);
        }
    }

    private bool HandleSoulTrial(Message message)
    {
        GameServerSoulTrial trial = _state.GetSoulTrial(_player);
        SoulTrialSetting setting = _state.Config.soulTrialSetting.GetConfigById(1);
        ReqLevelFinishMessage finish = message as ReqLevelFinishMessage;
        if (finish != null)
        {
            if (trial.fightId == 0 || finish.LevelDifficultId != trial.fightId)
            {
                return false; // a story level's
            }
            if (finish.IsSuccess == 1)
            {
                trial.maxId = trial.fightId;
                trial.bestId = Mathf.Max(trial.bestId, trial.maxId);
                trial.reward = 0;
                trial.opponent = null;
            }
            else
            {
                trial.hp[trial.fightCharacter] = 0;
                ResUpdateSoulTrialHpMessage hp = new ResUpdateSoulTrialHpMessage();
                hp.SetSoulTrialHp(new List<SoulTrialHp> { new SoulTrialHp() { CharacterId = trial.fightCharacter, CharacterHp = 0 } });
                Send(hp);
            }
            trial.fightId = 0;
            SendSoulTrialInfo(trial);
            return true;
        }
        if (message is ReqGetSoulTrialOppenentMessage)
        {
            if (_player.level < setting.NeedPlayerLevel || trial.opponent != null || IsSoulTrialRewardWaiting(trial) || IsSoulTrialPassed(trial))
            {
                Console.WriteLine("soul trial: " + _player.name + " can't draw an opponent");
                return true;
            }
            // the later the trial, the stronger the monster: the round's in the order of their HP
            List<JToken> monsters = new List<JToken>(JObject.Parse(Resources.Load<TextAsset>(ConfigManager.CONFIG_OBJECT2).text)["monsterConfig"]["_configList"]);
            monsters.Sort((a, b) => ((int)a["_hp"]).CompareTo((int)b["_hp"]));
            int round = SoulTrialMgr.GetSoulTrialRound(CurSoulTrialId(trial));
            JToken monster = monsters[Mathf.Min(round, monsters.Count) - 1];
            AttributeFightAbilityFactor factor = _state.Config.globalSetting.GetConfigById(1).FightAbilityFactor; // his power as the client rates a monster's
            trial.opponent = new SoulTrialOppenentInfo() { PlayerName = "Trial" + round, PlayerLevel = _player.level, CharacterId = (int)monster["_id"],
                Fighting = (int)((float)monster["_atk"] * factor.atk * (1 + (float)monster["_crit"] * factor.crit) + (float)monster["_def"] * factor.def
                    + (float)monster["_hp"] * factor.hp + (float)monster["_sta"] * factor.sta) };
            ResSoulTrialOppenentMessage res = new ResSoulTrialOppenentMessage();
            res.SoulTrialOppenent = trial.opponent;
            Send(res);
            return true;
        }
        ReqStartSoulTrialMessage start = message as ReqStartSoulTrialMessage;
        if (start != null)
        {
            ResStartSoulTrialMessage res = new ResStartSoulTrialMessage();
            res.TrialId = start.TrialId;
            int hp;
            bool hasHp = !trial.hp.TryGetValue(start.CharacterId, out hp) || hp > 0;
            if (trial.opponent == null || start.TrialId != CurSoulTrialId(trial) || !hasHp || !_state.GetCharacters(_player).ContainsKey(start.CharacterId))
            {
                res.Success = 1;
            }
            else
            {
                trial.fightId = start.TrialId;
                trial.fightCharacter = start.CharacterId;
            }
            Send(res);
            return true;
        }
        if (message is ReqRewardSoulTrialMessage)
        {
            if (!IsSoulTrialRewardWaiting(trial))
            {
                Console.WriteLine("soul trial: " + _player.name + " has no reward waiting");
                return true;
            }
            trial.reward = 1;
            ResRewardResultMessage res = new ResRewardResultMessage();
            res.SystemType = (int)SystemType.Soultrial;
            res.SetRewardInfo(GiveSoulTrialReward(trial, trial.maxId));
            Send(res);
            SendSoulTrialInfo(trial);
            return true;
        }
        if (message is ReqRestartSoulTrialMessage)
        {
            if (trial.usedRestarts >= GameServerState.SoulTrialRestartsADay + GameServerState.VipPrivilegeValue(_player.vipLevel, PrivilegeID.SoulTrialResetTimes) || IsSoulTrialRewardWaiting(trial))
            {
                Console.WriteLine("soul trial: " + _player.name + " can't restart");
                return true;
            }
            trial.usedRestarts++;
            trial.maxId = 0;
            trial.reward = 0;
            trial.moped = 0;
            trial.opponent = null;
            trial.hp.Clear();
            StartSoulTrial();
            return true;
        }
        if (message is ReqAddSoulTrialCountMessage)
        {
            if (_player.soul >= setting.AddCountCost)
            {
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - setting.AddCountCost);
                trial.usedRestarts--;
            }
            SendSoulTrialInfo(trial);
            return true;
        }
        if (message is ReqMopSoulTrialMessage)
        {
            ResMopSoulTrialMessage res = new ResMopSoulTrialMessage();
            int id = CurSoulTrialId(trial);
            if (trial.moped == 1 || trial.opponent != null || IsSoulTrialRewardWaiting(trial) || IsSoulTrialPassed(trial) || id > trial.bestId)
            {
                res.Result = 1;
                Send(res);
                return true;
            }
            for (; id <= trial.bestId; id++)
            {
                MopReward reward = new MopReward();
                reward.SetRewardInfo(GiveSoulTrialReward(trial, id));
                res.GetSoulTrialMopReward().Add(reward);
            }
            trial.maxId = trial.bestId;
            trial.reward = 1;
            trial.moped = 1;
            Send(res);
            SendSoulTrialInfo(trial);
            return true;
        }
        return false;
    }

    // the trial to fight next, as SoulTrialMgr.GetSoulTrialId finds it
    private int CurSoulTrialId(GameServerSoulTrial trial)
    {
        if (trial.maxId == 0)
        {
            return _state.Config.soulTrialSetting.GetConfigById(1).FirstLevel;
        }
        return IsSoulTrialPassed(trial) || trial.maxId == _state.Config.soulTrial.GetFinalSoulTrialConfig().Id ? trial.maxId : trial.maxId + 1;
    }

    private static bool IsSoulTrialRewardWaiting(GameServerSoulTrial trial)
    {
        return trial.maxId > 0 && trial.reward == 0;
    }

    private bool IsSoulTrialPassed(GameServerSoulTrial trial)
    {
        return trial.maxId == _state.Config.soulTrial.GetFinalSoulTrialConfig().Id && trial.reward == 1;
    }

    // a trial's reward, paid into the player's record: its gold (as SoulTrialMgr.GetGoldReward reckons it), trial points and energy
    private List<ItemInfo> GiveSoulTrialReward(GameServerSoulTrial trial, int id)
    {
        SoulTrialSetting setting = _state.Config.soulTrialSetting.GetConfigById(1);
        SoulTrialConfig config = _state.Config.soulTrial.GetConfigById(id);
        int gold = (int)(setting.GoldBase + Mathf.Max(_player.level, setting.GoldLevelBase) * setting.PlayerLevelRatio * (config.AddGoldRatio * 0.0001f));
        trial.points += config.TrialPoint;
        ChangeAttribute(PlayerAttributeType.Gold, _player.gold + gold);
        ChangeAttribute(PlayerAttributeType.TrialPoint, trial.points);
        List<ItemInfo> items = new List<ItemInfo> { GameServerState.NewItemInfo((int)PlayerAttributeType.Gold, gold), GameServerState.NewItemInfo((int)PlayerAttributeType.TrialPoint, config.TrialPoint) };
        if (config.EnergyReward > 0)
        {
            ChangeAttribute(PlayerAttributeType.Health, _player.health + config.EnergyReward);
            items.Add(GameServerState.NewItemInfo((int)PlayerAttributeType.Health, config.EnergyReward));
        }
        return items;
    }

    private void SendSoulTrialInfo(GameServerSoulTrial trial)
    {
        ResSoulTrialInfoMessage res = new ResSoulTrialInfoMessage();
        res.SoulTrialInfo = new SoulTrialInfo() { MaxId = trial.maxId, Reward = trial.reward, ClearEnemy = trial.opponent == null ? 1 : 0, Moped = trial.moped, Count = trial.usedRestarts };
        Send(res);
    }

    // each of the player's characters' HP left
    private List<SoulTrialHp> SoulTrialHps(GameServerSoulTrial trial)
    {
        List<SoulTrialHp> list = new List<SoulTrialHp>();
        foreach (int charId in _state.GetCharacters(_player).Keys)
        {
            int hp;
            list.Add(new SoulTrialHp() { CharacterId = charId, CharacterHp = trial.hp.TryGetValue(charId, out hp) ? hp : GameServerState.SoulTrialFullHp });
        }
        return list;
    }
}
