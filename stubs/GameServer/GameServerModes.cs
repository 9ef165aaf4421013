// Stand-in for the game server's single-player modes beside the story levels: it keeps, per player, each mode's state
// and rolls the daily part over to a new day (by the stand-in's clock) when it is next asked.
// Destiny (ReqDestinyInfo, ReqDestinyRefresh, ReqDestinyFinish): a destiny character can be won once a day (the
// difficulty won is recorded, DestinyInfo.LastDifficulty); a won difficulty opens the next one; a win or a mop (of a won
// difficulty) costs the difficulty's health and pays its RevealItem; a refresh (DestinyRefreshSoul soul, as many a day as
// the client's VIP privilege allows) lets the characters fought today be fought again.
// Advance trial (ReqAdvanceTrialFinish, ReqBuyAdvanceTrialTimes): each fight uses one of the day's times (the setting's
// DefaultTicket, plus those bought for TicketPrice soul, BuyTimes a day); a won trial is recorded, pays its rewards and
// tops the boss's ranking (the furthest trial of each boss on the server, and who reached it first).
// Memory road (ReqMemoryRoadFinish): each fight uses one of MemoryRoadTimesADay times; a won stage moves on to the next
// (after the last, back to the first) and pays its BaseReward the first time, its CycleReward after.
// Unlimit (ReqUnlimitFinish): each fight or mop uses a free time (FreeTime a day) or one NeedItem; a won normal boss can be
// mopped; each fight or mop fills the lucky value, full it brings the special boss (Opponent[1]), whose defeat pays his
// pieces; a fast mop mops on while free times or items last and no special boss comes.
// All answer with the mode's new state (ResDestinyInfo, ResAdvanceTrialInfo, ResMemoryRoadInfo, ResUnlimitInfo),
// rewards with ResDestinyReward and in the state messages; the advance trial, memory road and unlimit states go out at game start.
using System;
using System.Collections.Generic;
using Newtonsoft.Json.Linq;
using UnityEngine;

public class GameServerModes
{
    public DateTime day;
    // destiny
    public Dictionary<int, int> destinyFought = new Dictionary<int, int>(); // character -> difficulty fought today
    public Dictionary<int, int> destinyPassed = new Dictionary<int, int>(); // character -> highest difficulty won
    public int destinyRefreshTimes;
    // advance trial
    public int advanceTrialUsedTimes;
    public int advanceTrialBoughtTimes;
    public List<int> advanceTrialPassed = new List<int>();
    // memory road
    public int memoryRoadStage; // the next stage, 0 before the first
    public int memoryRoadMaxPassed;
    public int memoryRoadUsedTimes;
    // unlimit
    public Dictionary<int, UnlimitFightBaseInfo> unlimits = new Dictionary<int, UnlimitFightBaseInfo>();
}

public partial class GameServerState
{
    public const int DestinyRefreshSoul = 20;
    public const int MemoryRoadTimesADay = 3;

    private static Dictionary<string, List<int>> _configIds = new Dictionary<string, List<int>>();

    /// <summary>The ids of a table of the game's config (whose classes keep their rows to themselves), in order.</summary>
    public static List<int> GetConfigIds(string table, string idField)
    {
        lock (_configIds)
        {
            List<int> ids;
            if (!_configIds.TryGetValue(table, out ids))
            {
                ids = new List<int>();
                foreach (JObject row in JObject.Parse(Resources.Load<TextAsset>("ConfigObj").text)[table]["_configList"])
                {
                    ids.Add((int)row[idField]);
                }
                ids.Sort();
                _configIds.Add(table, ids);
            }
            return new List<int>(ids);
        }
    }

    private Dictionary<long, GameServerModes> _modes = new Dictionary<long, GameServerModes>(); // by player id
    private Dictionary<int, Dictionary<int, AdvanceTrialRankInfo>> _advanceTrialRanks = new Dictionary<int, Dictionary<int, AdvanceTrialRankInfo>>(); // server id -> boss id -> furthest

    /// <summary>The player's modes record, rolled over to today (each connection locks it while it works on it).</summary>
    public GameServerModes GetModes(GameServerPlayer player)
    {
        GameServerModes modes;
        lock (_lock)
        {
            if (!_modes.TryGetValue(player.playerId, out modes))
            {
                modes = new GameServerModes();
                _modes.Add(player.playerId, modes);
            }
        }
        DateTime today = Now.Date;
        lock (modes)
        {
            if (modes.day != today)
            {
                modes.day = today;
                modes.destinyFought.Clear();
                modes.destinyRefreshTimes = 0;
                modes.advanceTrialUsedTimes = 0;
                modes.advanceTrialBoughtTimes = 0;
                modes.memoryRoadUsedTimes = 0;
                foreach (int id in GetConfigIds("unlimitFightConfig", "_id"))
                {
                    UnlimitFightConfig config = _config.unlimitFightConfig.GetConfigById(id);
                    UnlimitFightBaseInfo info;
                    if (!modes.unlimits.TryGetValue(config.Id, out info))
                    {
                        info = new UnlimitFightBaseInfo();
                        info.Id = config.Id;
                        modes.unlimits.Add(config.Id, info);
                    }
                    info.FreeTimesLeft = config.FreeTime;
                    if (info.BossType == 0)
                    {
                        info.FightTimes = 0; // the lucky value clears
                    }
                }
            }
        }
        return modes;
    }

    /// <summary>Records a won advance trial in the server's ranking: the furthest trial of its boss, by whoever reached it first.</summary>
    public void RankAdvanceTrial(GameServerPlayer player, int advanceTrialId)
    {
        lock (_lock)
        {
            Dictionary<int, AdvanceTrialRankInfo> ranks;
            if (!_advanceTrialRanks.TryGetValue(player.serverId, out ranks))
            {
                ranks = new Dictionary<int, AdvanceTrialRankInfo>();
                _advanceTrialRanks.Add(player.serverId, ranks);
            }
            int bossId = AdvanceTrialMgr.GetBossIdByAdvanceTrialId(advanceTrialId);
            AdvanceTrialRankInfo rank;
            if (!ranks.TryGetValue(bossId, out rank) || rank.AdvanceTrialId < advanceTrialId)
            {
                ranks[bossId] = new AdvanceTrialRankInfo() { AdvanceTrialId = advanceTrialId, PlayerName = player.name };
            }
        }
    }

    public List<AdvanceTrialRankInfo> GetAdvanceTrialRanks(int serverId)
    {
        lock (_lock)
        {
            Dictionary<int, AdvanceTrialRankInfo> ranks;
            return _advanceTrialRanks.TryGetValue(serverId, out ranks) ? new List<AdvanceTrialRankInfo>(ranks.Values) : new List<AdvanceTrialRankInfo>();
        }
    }
}

public partial class GameServerConnection
{
    // game start: the modes' states
    private void SendModes()
    {
        GameServerModes modes = _state.GetModes(_player);
        lock (modes)
        {
            SendAdvanceTrialInfo(modes, null);
            SendMemoryRoadInfo(modes, null);
            SendUnlimitInfo(modes, -1, null);
        }
    }

    private bool HandleModes(Message message)
    {
        if (!(message is ReqDestinyInfoMessage || message is ReqDestinyRefreshMessage || message is ReqDestinyFinishMessage
            || message is ReqAdvanceTrialFinishMessage || message is ReqBuyAdvanceTrialTimesMessage
            || message is ReqMemoryRoadFinishMessage || message is ReqUnlimitFinishMessage))
        {
            return false;
        }
        GameServerModes modes = _state.GetModes(_player);
        lock (modes)
        {
            if (message is ReqDestinyRefreshMessage && _player.soul >= DestinyRefreshCost(modes))
            {
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - DestinyRefreshCost(modes));
                modes.destinyRefreshTimes++;
                modes.destinyFought.Clear();
            }
            else if (message is ReqDestinyFinishMessage)
            {
                FinishDestiny(modes, (ReqDestinyFinishMessage)message);
            }
            else if (message is ReqAdvanceTrialFinishMessage)
            {
                FinishAdvanceTrial(modes, (ReqAdvanceTrialFinishMessage)message);
                return true;
            }
            else if (message is ReqBuyAdvanceTrialTimesMessage)
            {
                AdvanceTrialSetting setting = _state.Config.advanceTrialSetting.GetConfigById(1);
                int cost = setting.TicketPrice.Length == 0 ? 0 : setting.TicketPrice[Math.Min(modes.advanceTrialBoughtTimes, setting.TicketPrice.Length - 1)];
                if (modes.advanceTrialBoughtTimes < setting.BuyTimes && _player.soul >= cost)
                {
                    ChangeAttribute(PlayerAttributeType.Soul, _player.soul - cost);
                    modes.advanceTrialBoughtTimes++;
                }
                SendAdvanceTrialInfo(modes, null);
                return true;
            }
            else if (message is ReqMemoryRoadFinishMessage)
            {
                FinishMemoryRoad(modes, (ReqMemoryRoadFinishMessage)message);
                return true;
            }
            else if (message is ReqUnlimitFinishMessage)
            {
                FinishUnlimit(modes, (ReqUnlimitFinishMessage)message);
                return true;
            }
            SendDestinyInfo(modes);
        }
        return true;
    }

    private static int DestinyRefreshCost(GameServerModes modes)
    {
        return GameServerState.DestinyRefreshSoul * (modes.destinyRefreshTimes + 1);
    }

    // the character's destiny fights by difficulty (1 the first): its rows in id order
    private List<DestinyFightConfig> GetDestinyFights(int character)
    {
        List<DestinyFightConfig> fights = _state.Config.destinyFight.ConfigList.FindAll(c => c.CharacterID == character);
        fights.Sort((a, b) => a.Id.CompareTo(b.Id));
        return fights;
    }

    // a fight or mop of a difficulty not fought today: refused for a locked difficulty (beyond the one after the highest won),
    // a mop of a difficulty never won, or too little health; a loss changes nothing, a win is the day's fight of the character, opens the next difficulty and pays
    private void FinishDestiny(GameServerModes modes, ReqDestinyFinishMessage finish)
    {
        List<DestinyFightConfig> fights = GetDestinyFights(finish.Character);
        int passed;
        modes.destinyPassed.TryGetValue(finish.Character, out passed);
        if (modes.destinyFought.ContainsKey(finish.Character) || finish.Difficulty < 1 || finish.Difficulty > fights.Count
            || finish.Difficulty > passed + 1 || (finish.IsMop == 1 && finish.Difficulty > passed))
        {
            return;
        }
        DestinyFightConfig config = fights[finish.Difficulty - 1];
        if (finish.IsSuccess == 0 || _player.health < config.Cost)
        {
            return;
        }
        modes.destinyFought[finish.Character] = finish.Difficulty;
        modes.destinyPassed[finish.Character] = Math.Max(passed, finish.Difficulty);
        ChangeAttribute(PlayerAttributeType.Health, _player.health - config.Cost);
        ResDestinyRewardMessage reward = new ResDestinyRewardMessage();
        reward.IsMop = finish.IsMop;
        foreach (RevealItem item in config.RevealItem)
        {
            reward.GetRewards().Add(GameServerState.NewItemInfo(item.id, item.count));
        }
        GiveItems(reward.GetRewards());
        Send(reward);
    }

    private void SendDestinyInfo(GameServerModes modes)
    {
        ResDestinyInfoMessage info = new ResDestinyInfoMessage();
        List<int> characters = new List<int>();
        foreach (DestinyFightConfig config in _state.Config.destinyFight.ConfigList)
        {
            if (!characters.Contains(config.CharacterID))
            {
                characters.Add(config.CharacterID);
            }
        }
        characters.Sort();
        foreach (int character in characters)
        {
            int fought, passed;
            modes.destinyFought.TryGetValue(character, out fought);
            modes.destinyPassed.TryGetValue(character, out passed);
            info.GetDestinyInfos().Add(new DestinyInfo() { Character = character, LastDifficulty = fought });
            info.GetPassedDifficulties().Add(passed);
        }
        info.RefreshTimes = modes.destinyRefreshTimes;
        info.RefreshCost = DestinyRefreshCost(modes);
        info.RefreshLeftTime = (int)(modes.day.AddDays(1) - _state.Now).TotalSeconds;
        Send(info);
    }

    // a fight needs a time left; a won trial (of an unlocked boss, its next level) is recorded, ranked and paid
    private void FinishAdvanceTrial(GameServerModes modes, ReqAdvanceTrialFinishMessage finish)
    {
        AdvanceTrialSetting setting = _state.Config.advanceTrialSetting.GetConfigById(1);
        AdvanceTrialLevelConfig config = _state.Config.advanceTrialLevelConfig.FindConfigById(finish.AdvanceTrialId);
        AdvanceTrialBossConfig boss = _state.Config.advanceTrialBossConfig.FindConfigById(AdvanceTrialMgr.GetBossIdByAdvanceTrialId(finish.AdvanceTrialId));
        int level = AdvanceTrialMgr.GetLevelIndexByAdvanceTrialId(finish.AdvanceTrialId);
        List<ItemInfo> rewards = new List<ItemInfo>();
        if (config != null && boss != null && modes.advanceTrialUsedTimes < setting.DefaultTicket + modes.advanceTrialBoughtTimes)
        {
            modes.advanceTrialUsedTimes++;
            bool isOpen = (boss.ActiveCondition == 0 || modes.advanceTrialPassed.Contains(boss.ActiveCondition))
                && (level == 1 || modes.advanceTrialPassed.Contains(finish.AdvanceTrialId - 1));
            if (finish.IsSuccess == 1 && isOpen && !modes.advanceTrialPassed.Contains(finish.AdvanceTrialId))
            {
                modes.advanceTrialPassed.Add(finish.AdvanceTrialId);
                _state.RankAdvanceTrial(_player, finish.AdvanceTrialId);
                foreach (RewardItem item in config.RewardItemId)
                {
                    rewards.Add(GameServerState.NewItemInfo(item.itemId, item.itemCount));
                }
                GiveItems(rewards);
            }
        }
        SendAdvanceTrialInfo(modes, rewards);
    }

    private void SendAdvanceTrialInfo(GameServerModes modes, List<ItemInfo> rewards)
    {
        ResAdvanceTrialInfoMessage info = new ResAdvanceTrialInfoMessage();
        info.LeftFightTimes = _state.Config.advanceTrialSetting.GetConfigById(1).DefaultTicket + modes.advanceTrialBoughtTimes - modes.advanceTrialUsedTimes;
        info.BoughtTimes = modes.advanceTrialBoughtTimes;
        info.GetPassedIds().AddRange(modes.advanceTrialPassed);
        info.GetRankInfos().AddRange(_state.GetAdvanceTrialRanks(_player.serverId));
        if (rewards != null)
        {
            info.GetRewards().AddRange(rewards);
        }
        Send(info);
    }

    // the memory road's stages in id order
    private List<int> GetMemoryRoadStages()
    {
        return GameServerState.GetConfigIds("memoryRoadStageConfig", "_id");
    }

    // a fight of the next stage needs a time left; a win moves on and pays the stage's base (first win) or cycle reward
    private void FinishMemoryRoad(GameServerModes modes, ReqMemoryRoadFinishMessage finish)
    {
        List<int> stages = GetMemoryRoadStages();
        List<ItemInfo> rewards = new List<ItemInfo>();
        if (finish.StageId == CurMemoryRoadStage(modes, stages) && modes.memoryRoadUsedTimes < GameServerState.MemoryRoadTimesADay)
        {
            modes.memoryRoadUsedTimes++;
            if (finish.IsSuccess == 1)
            {
                MemoryRoadRewardConfig reward = _state.Config.memoryRoadRewardConfig.FindConfigById(finish.StageId);
                if (reward != null)
                {
                    foreach (RewardItem item in finish.StageId > modes.memoryRoadMaxPassed ? reward.BaseReward : reward.CycleReward)
                    {
                        rewards.Add(GameServerState.NewItemInfo(item.itemId, item.itemCount));
                    }
                    GiveItems(rewards);
                }
                modes.memoryRoadMaxPassed = Math.Max(modes.memoryRoadMaxPassed, finish.StageId);
                modes.memoryRoadStage = stages[(stages.IndexOf(finish.StageId) + 1) % stages.Count];
            }
        }
        SendMemoryRoadInfo(modes, rewards);
    }

    private static int CurMemoryRoadStage(GameServerModes modes, List<int> stages)
    {
        return modes.memoryRoadStage != 0 || stages.Count == 0 ? modes.memoryRoadStage : stages[0];
    }

    private void SendMemoryRoadInfo(GameServerModes modes, List<ItemInfo> rewards)
    {
        ResMemoryRoadInfoMessage info = new ResMemoryRoadInfoMessage();
        info.CurStageId = CurMemoryRoadStage(modes, GetMemoryRoadStages());
        info.LeftTimes = GameServerState.MemoryRoadTimesADay - modes.memoryRoadUsedTimes;
        if (rewards != null)
        {
            info.GetRewards().AddRange(rewards);
        }
        Send(info);
    }

    // pays a fight's or mop's time: a free one, else one NeedItem
    private bool PayUnlimit(UnlimitFightBaseInfo info, UnlimitFightConfig config)
    {
        if (info.FreeTimesLeft > 0)
        {
            info.FreeTimesLeft--;
            return true;
        }
        return TakeItems(new List<ItemInfo> { GameServerState.NewItemInfo(config.NeedItem, 1) });
    }

    // a fight (mop type 0) of the current boss, a mop (1) or fast mop (2, mops on while it can pay) of a won normal boss
    private void FinishUnlimit(GameServerModes modes, ReqUnlimitFinishMessage finish)
    {
        UnlimitFightBaseInfo info;
        UnlimitFightConfig config = _state.Config.unlimitFightConfig.GetConfigById(finish.UnlimitId);
        List<ItemInfo> rewards = new List<ItemInfo>();
        if (config != null && modes.unlimits.TryGetValue(finish.UnlimitId, out info))
        {
            bool isMop = finish.MopType != 0;
            while ((!isMop || (info.Pass == 1 && info.BossType == 0)) && PayUnlimit(info, config))
            {
                if (finish.IsSuccess == 1)
                {
                    foreach (int itemId in config.RewardPreview)
                    {
                        rewards.Add(GameServerState.NewItemInfo(itemId, 1));
                    }
                    if (info.BossType > 0)
                    {
                        int pieces = _state.Config.characterConfig.GetConfigById(config.Opponent[info.BossType].charId).PiecesId;
                        rewards.Add(GameServerState.NewItemInfo(pieces, 1));
                        info.BossType = 0;
                    }
                    else
                    {
                        info.Pass = 1;
                        info.FightTimes++;
                        if (UnlimitMgr.GetLuckyValue(info.Id, info.FightTimes) >= UnlimitMgr.LUCKY_FULL_VALUE && config.Opponent.Length > 1)
                        {
                            info.BossType = 1;
                            info.FightTimes = 0;
                        }
                    }
                }
                if (finish.MopType != 2)
                {
                    break;
                }
            }
            GiveItems(rewards);
        }
        SendUnlimitInfo(modes, finish.MopType, rewards);
    }

    private void SendUnlimitInfo(GameServerModes modes, int mopType, List<ItemInfo> rewards)
    {
        ResUnlimitInfoMessage info = new ResUnlimitInfoMessage();
        info.GetUnlimitInfos().AddRange(modes.unlimits.Values);
        info.LuckyLeftClearTime = (int)(modes.day.AddDays(1) - _state.Now).TotalSeconds;
        info.MopType = mopType;
        if (rewards != null)
        {
            info.GetRewards().AddRange(rewards);
        }
        Send(info);
    }
}
