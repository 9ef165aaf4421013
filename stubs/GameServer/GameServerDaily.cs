// Stand-in for the game server's daily play: the monthly sign-in, the 7-day login reward, daily missions,
// achievements, the retrieve of a missed day's exp and health, and the quiz. Each player has a record of
// its own that rolls over when the stand-in's day changes (at the next login, or at once for the players
// online when GameServer.NextDay moves the day on). Rules and rewards come from the game's own config
// tables (its data file ConfigObj), which the real server shares with the client. Rewards are the player
// attribute items (an item id below 10 is the PlayerAttributeType of that value, as ItemUtil reads them).
using System;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

/// <summary>A player's daily play as the stand-in keeps it.</summary>
public class GameServerDaily
{
    public DateTime day;                 // the stand-in's date the record is of; default until the first login
    public bool signedToday;
    public int monthSignedNum;           // sign-ins this month
    public int loginDays;                // days logged in (the login reward's days)
    public List<int> rewardedLoginDays = new List<int>();
    public Dictionary<int, DailyMissionInfo> missions = new Dictionary<int, DailyMissionInfo>(); // by mission id
    public Dictionary<int, AchievementInfo> achievements = new Dictionary<int, AchievementInfo>(); // by achievement id
    public List<HealthData> retrieve = new List<HealthData>(); // the missed day the player can retrieve from
    // the quiz: the question asked, this round's answers and right answers, the last key chosen, the rounds reset today
    public int answerId;
    public int answerNumber;
    public int rightNum;
    public int lastKey;
    public int round;
    public Dictionary<int, int> answerRewards = new Dictionary<int, int>(); // ExamRewardConfig id -> AnswerMgr.RewardState
}

public partial class GameServerState
{
    // read once, when the server starts (on its starter's thread); only read after
    private readonly ConfigObject _config = Resources.Load<ConfigObject>(ConfigManager.CONFIG_OBJECT);
    private int _dayOffset;
    private Dictionary<long, GameServerDaily> _dailies = new Dictionary<long, GameServerDaily>(); // by player id

    /// <summary>The game's config tables, as the server shares them with the client.</summary>
    public ConfigObject Config
    {
        get { return _config; }
    }

    /// <summary>The stand-in's clock: this machine's, moved on by the days NextDay added.</summary>
    public DateTime Now
    {
        get
        {
            lock (_lock)
            {
                return DateTime.Now.AddDays(_dayOffset);
            }
        }
    }

    /// <summary>The player's daily play record (each connection locks it while it works on it).</summary>
    public GameServerDaily GetDaily(GameServerPlayer player)
    {
        lock (_lock)
        {
            GameServerDaily daily;
            if (!_dailies.TryGetValue(player.playerId, out daily))
            {
                daily = new GameServerDaily();
                _dailies.Add(player.playerId, daily);
            }
            return daily;
        }
    }

    /// <summary>The next day: the clock moves a day on and the online players' daily play rolls over at once.</summary>
    public void NextDay()
    {
        SettleRankPoints(); // the day's rankings pay out
        List<GameServerConnection> online;
        lock (_lock)
        {
            _dayOffset++;
            online = new List<GameServerConnection>(_online.Values);
        }
        foreach (GameServerConnection connection in online)
        {
            connection.OnNewDay();
        }
    }
}

public partial class GameServerConnection
{
    private GameServerDaily _daily; // the playing player's, from game start

    // game start: the record rolls over to today (a login on a new day counts for the login reward) and goes to the client
    private void StartDaily()
    {
        _daily = _state.GetDaily(_player);
        lock (_daily)
        {
            RollDay();
            SendSigninInfo();
            SendLoginRewardInfo();
            ResDailyMissionInfosMessage missions = new ResDailyMissionInfosMessage();
            missions.SetMissionInfos(new List<DailyMissionInfo>(_daily.missions.Values));
            Send(missions);
            ResAchievementInfosMessage achievements = new ResAchievementInfosMessage();
            achievements.SetAchieveInfo(new List<AchievementInfo>(_daily.achievements.Values));
            Send(achievements);
            SendRetrieveInfo();
            SendAnswerInfo();
        }
    }

    /// <summary>The stand-in's day changed while the player is online: the record rolls over and the client hears of it.</summary>
    public void OnNewDay()
    {
        GameServerDaily daily = _daily;
        if (daily == null)
        {
            return;
        }
        lock (daily)
        {
            RollDay();
            Send(new ResResetSigninMessage());
            Send(new ResRefreshDailyMissionMessage());
            SendLoginRewardInfo();
            SendRetrieveInfo();
            SendAnswerInfo();
            SendVipWelfareInfo(false);
            SendExchangeInfo();
            SendShopsOfNewDay();
            _state.SendGangBagsOf(_player.playerId);
        }
    }

    private bool HandleDaily(Message message)
    {
        GameServerDaily daily = _daily;
        if (daily == null)
        {
            return false;
        }
        lock (daily)
        {
            if (message is ReqSigninMessage) OnSignin((ReqSigninMessage)message);
            else if (message is ReqLoginRewardMessage) OnLoginReward((ReqLoginRewardMessage)message);
            else if (message is ReqDailyMissionRewardMessage) OnDailyMissionReward((ReqDailyMissionRewardMessage)message);
            else if (message is ReqAchievementRewardMessage) OnAchievementReward((ReqAchievementRewardMessage)message);
            else if (message is ReqRetrieveMessage) OnRetrieve((ReqRetrieveMessage)message);
            else if (message is ReqAnswerMessage) OnAnswer((ReqAnswerMessage)message);
            else if (message is ReqAnswerRewardMessage) OnAnswerReward((ReqAnswerRewardMessage)message);
            else if (message is ReqResetAnswerMessage) OnResetAnswer();
            else return false;
            return true;
        }
    }

    // ---- the day ----

    // brings the record to the stand-in's today: the first login starts it; a past day leaves what it missed to
    // retrieve, and today starts with no sign-in (none this month in a new month), the missions not finished
    // reset, a new quiz and one more login day
    private void RollDay()
    {
        DateTime today = _state.Now.Date;
        if (_daily.day == today)
        {
            return;
        }
        if (_daily.day != default(DateTime))
        {
            _daily.retrieve.Clear();
            _daily.retrieve.Add(MissedOf(_daily));
            if (_daily.day.Month != today.Month || _daily.day.Year != today.Year)
            {
                _daily.monthSignedNum = 0;
            }
            _daily.signedToday = false;
            foreach (DailyMissionInfo mission in _daily.missions.Values)
            {
                if (mission.Status != (int)CondtionRewardMissionStatus.Completed)
                {
                    mission.Status = (int)CondtionRewardMissionStatus.NotComplete;
                    mission.Value = 0;
                }
            }
        }
        _daily.day = today;
        _daily.loginDays++;
        _daily.round = 0;
        StartAnswerRound();
        _daily.answerRewards.Clear();
        foreach (ExamRewardConfig reward in _state.Config.examRewardConfig.ConfigList)
        {
            _daily.answerRewards[reward.ID] = (int)AnswerMgr.RewardState.NotReach;
        }
        ActivateMissions();
        UpdateAchievements(false);
    }

    // a past day's missed play: the day's health exchanges (the stand-in has no exchange, so all of them) and
    // the exp of the daily missions not finished
    private HealthData MissedOf(GameServerDaily daily)
    {
        HealthData missed = new HealthData();
        missed.Time = daily.day.ToString(RetrieveMgr.DATE_FORMAT, CultureInfo.InvariantCulture);
        missed.HealthTimes = _state.Config.exchangeConfig.ConfigList.Count;
        foreach (DailyMissionInfo mission in daily.missions.Values)
        {
            if (mission.Status != (int)CondtionRewardMissionStatus.NotComplete)
            {
                continue; // rewarded, or finished and still to take
            }
            foreach (RewardItem reward in _state.Config.dailyConfig.GetConfigById(mission.MissionId).RewardItem)
            {
                if (reward.itemId == (int)PlayerAttributeType.Exp)
                {
                    missed.Exp += reward.itemCount;
                }
            }
        }
        return missed;
    }

    // ---- rewards, exp and level ----

    // an attribute item: the player's attribute of that value grows by the count (exp may bring levels)
    private void GiveReward(int itemId, int count)
    {
        PlayerAttributeType type = (PlayerAttributeType)itemId;
        if (type == PlayerAttributeType.Exp)
        {
            AddExp(count);
        }
        else
        {
            ChangeAttribute(type, _player.GetAttribute(type) + count);
        }
    }

    // exp fills the levels of the level table (its Exp is what a level needs to the next); a new level
    // finishes the achievements it reaches and opens the daily missions it opens
    private void AddExp(int count)
    {
        PlayerLevelConfigs levels = _state.Config.playerLevelConfig;
        int oldLevel = _player.level;
        int level = oldLevel;
        int exp = _player.exp + count;
        PlayerLevelConfig config;
        while ((config = levels.GetConfigById(level)) != null && exp >= config.Exp && levels.GetConfigById(level + 1) != null)
        {
            exp -= config.Exp;
            level++;
        }
        if (level != oldLevel)
        {
            ChangeAttribute(PlayerAttributeType.Level, level);
        }
        ChangeAttribute(PlayerAttributeType.Exp, exp);
        if (level != oldLevel)
        {
            List<DailyMissionInfo> opened = ActivateMissions();
            if (opened.Count > 0)
            {
                ResActiveDailyMissionMessage active = new ResActiveDailyMissionMessage();
                active.SetMissionInfos(opened);
                Send(active);
            }
            UpdateAchievements(true);
        }
    }

    // ---- sign-in ----

    private void SendSigninInfo()
    {
        ResSigninInfoMessage info = new ResSigninInfoMessage();
        info.SignInfo = new SigninInfo();
        info.SignInfo.TodaySigned = _daily.signedToday ? 1 : 0;
        info.SignInfo.MonthSignedNum = _daily.monthSignedNum;
        DateTime now = _state.Now;
        TimeSpan offset = TimeZoneInfo.Local.GetUtcOffset(now);
        info.SignInfo.SystemTime = (long)(now - offset - new DateTime(1970, 1, 1)).TotalSeconds;
        info.TimezoneOffset = (int)offset.TotalSeconds;
        Send(info);
    }

    // a sign-in today (type 0) once a day; a make-up sign-in (type 1) for a missed day of the month, paid in soul;
    // each gives the reward of its count in the month (more for the VIP level it names)
    private void OnSignin(ReqSigninMessage request)
    {
        ResSigninMessage reply = new ResSigninMessage();
        reply.Type = request.Type;
        bool isNormal = request.Type == 0;
        SignInSetting setting = _state.Config.signSettings.GetConfigById(1);
        int missedDays = _daily.day.Day - _daily.monthSignedNum - (_daily.signedToday ? 0 : 1);
        if (isNormal ? _daily.signedToday : missedDays <= 0)
        {
            reply.Msg = 1;
        }
        else if (!isNormal && _player.soul < setting.Soul)
        {
            reply.Msg = 2;
        }
        else
        {
            if (isNormal)
            {
                _daily.signedToday = true;
            }
            else
            {
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - setting.Soul);
            }
            _daily.monthSignedNum++;
            SignInConfig config = _state.Config.signConfigs.FindConfigById(_daily.monthSignedNum);
            if (config != null)
            {
                SignRewardItem reward = config.GetCurMonthReward(_daily.day.Month);
                bool isVip = reward.vipLv > 0 && _player.vipLevel >= reward.vipLv;
                GiveReward(reward.itemId, reward.itemCount * (isVip ? reward.multiply : 1));
            }
            Act(SystemType.Sign);
        }
        Console.WriteLine("[GameServer] {0} signs in ({1}): {2}", _player.name, request.Type, reply.Msg);
        Send(reply);
    }

    // ---- the login reward ----

    private LoginRewardStatus LoginRewardStatusOf(int day)
    {
        if (_daily.rewardedLoginDays.Contains(day))
        {
            return LoginRewardStatus.Rewarded;
        }
        return day <= _daily.loginDays ? LoginRewardStatus.CanReward : LoginRewardStatus.NotReward;
    }

    private void SendLoginRewardInfo()
    {
        ResLoginRewardInfoMessage info = new ResLoginRewardInfoMessage();
        info.LoginDay = _daily.loginDays;
        List<int> days = new List<int>(_state.Config.loginRewardConfig.Configs.Keys);
        days.Sort();
        foreach (int day in days)
        {
            LoginRewardInfo reward = new LoginRewardInfo();
            reward.Day = day;
            reward.Received = (int)LoginRewardStatusOf(day);
            info.GetRewardInfo().Add(reward);
        }
        Send(info);
    }

    // a day's gifts, once, from the day the player has logged in on that many days
    private void OnLoginReward(ReqLoginRewardMessage request)
    {
        ResLoginRewardMessage reply = new ResLoginRewardMessage();
        reply.Day = request.Day;
        LoginRewardConfig config = _state.Config.loginRewardConfig.FindConfigById(request.Day);
        if (config == null || LoginRewardStatusOf(request.Day) != LoginRewardStatus.CanReward)
        {
            reply.Result = 1;
        }
        else
        {
            _daily.rewardedLoginDays.Add(request.Day);
            foreach (Gift gift in config.Gift)
            {
                GiveReward(gift.id, gift.count);
            }
            Act(SystemType.LoginReward);
        }
        Send(reply);
    }

    // ---- daily missions ----

    // the missions the player's level opens and the record lacks, added unfinished; told to the client when it plays
    private List<DailyMissionInfo> ActivateMissions()
    {
        List<DailyMissionInfo> added = new List<DailyMissionInfo>();
        if (_player.level < _state.Config.dailySetting.GetConfigById(1).NeedPlayerLevel)
        {
            return added;
        }
        foreach (DailyConfig config in _state.Config.dailyConfig.ConfigList)
        {
            if (config.NeedLevel <= _player.level && !_daily.missions.ContainsKey(config.Id))
            {
                DailyMissionInfo mission = new DailyMissionInfo();
                mission.MissionId = config.Id;
                mission.Status = (int)CondtionRewardMissionStatus.NotComplete;
                _daily.missions.Add(config.Id, mission);
                added.Add(mission);
            }
        }
        return added;
    }

    // the player did something in a system: the unfinished daily missions aimed at that system count it
    private void Act(SystemType system)
    {
        foreach (DailyMissionInfo mission in _daily.missions.Values)
        {
            DailyConfig config = _state.Config.dailyConfig.GetConfigById(mission.MissionId);
            if (mission.Status != (int)CondtionRewardMissionStatus.NotComplete || config.TargetSystem.systemType != (int)system)
            {
                continue;
            }
            mission.Value++;
            if (mission.Value >= config.Count)
            {
                mission.Status = (int)CondtionRewardMissionStatus.Completed;
            }
            ResDailyMissionInfoMessage info = new ResDailyMissionInfoMessage();
            info.MissionInfo = mission;
            Send(info);
        }
    }

    // a finished mission's rewards, once; an unfinished one's for its quick complete cost (soul), with the VIP privilege
    private void OnDailyMissionReward(ReqDailyMissionRewardMessage request)
    {
        ResDailyMissionRewardMessage reply = new ResDailyMissionRewardMessage();
        reply.MissionId = request.MissionId;
        DailyMissionInfo mission;
        _daily.missions.TryGetValue(request.MissionId, out mission);
        int cost = mission == null ? 0 : _state.Config.dailyConfig.GetConfigById(mission.MissionId).QuickCompleteCost;
        bool isQuick = mission != null && mission.Status == (int)CondtionRewardMissionStatus.NotComplete && cost > 0 && _player.soul >= cost
            && GameServerState.VipPrivilegeValue(_player.vipLevel, PrivilegeID.FastDailyMission) > 0;
        if (mission == null)
        {
            reply.Result = 3;
        }
        else if (mission.Status != (int)CondtionRewardMissionStatus.Completed && !isQuick)
        {
            reply.Result = mission.Status == (int)CondtionRewardMissionStatus.Rewarded ? 2 : 1;
        }
        else
        {
            if (isQuick)
            {
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - cost);
            }
            mission.Status = (int)CondtionRewardMissionStatus.Rewarded;
            foreach (RewardItem reward in _state.Config.dailyConfig.GetConfigById(mission.MissionId).RewardItem)
            {
                GiveReward(reward.itemId, reward.itemCount);
            }
        }
        Send(reply);
    }

    // ---- achievements ----

    // each achievement's progress: its condition's type is the player attribute it counts, finished at the count
    private void UpdateAchievements(bool tell)
    {
        foreach (AchievementConfig config in _state.Config.achievementConfigs.Configs.Values)
        {
            AchievementInfo info;
            if (!_daily.achievements.TryGetValue(config.Id, out info))
            {
                info = new AchievementInfo();
                info.AchieveId = config.Id;
                _daily.achievements.Add(config.Id, info);
            }
            if (info.Status != (int)AchievementState.Unfinish)
            {
                continue;
            }
            int value = _player.GetAttribute((PlayerAttributeType)config.Condition.type);
            bool isReached = value >= config.Condition.count;
            int newValue = Math.Min(value, config.Condition.GetTargetCount());
            if (newValue == info.Value && !isReached)
            {
                continue;
            }
            info.Value = newValue;
            info.Status = isReached ? (int)AchievementState.Finished : (int)AchievementState.Unfinish;
            if (tell)
            {
                ResAchievementInfoMessage message = new ResAchievementInfoMessage();
                message.AchieveInfo = info;
                Send(message);
            }
        }
    }

    // a finished achievement's reward, once, after the achievement it needs has been rewarded
    private void OnAchievementReward(ReqAchievementRewardMessage request)
    {
        ResAchievementRewardMessage reply = new ResAchievementRewardMessage();
        reply.AchieveId = request.AchieveId;
        AchievementInfo info;
        _daily.achievements.TryGetValue(request.AchieveId, out info);
        AchievementConfig config = _state.Config.achievementConfigs.FindConfigById(request.AchieveId);
        AchievementInfo needed = null;
        if (config != null)
        {
            _daily.achievements.TryGetValue(config.NeedAchievement, out needed);
        }
        if (info == null || config == null)
        {
            reply.Result = 1;
        }
        else if (info.Status != (int)AchievementState.Finished)
        {
            reply.Result = info.Status == (int)AchievementState.Rewarded ? 3 : 2;
        }
        else if (needed != null && needed.Status != (int)AchievementState.Rewarded)
        {
            reply.Result = 4;
        }
        else
        {
            info.Status = (int)AchievementState.Rewarded;
            GiveReward(config.RewardItem.itemId, config.RewardItem.itemCount);
        }
        Send(reply);
    }

    // ---- retrieve ----

    private void SendRetrieveInfo()
    {
        ResRetrieveInfoMessage info = new ResRetrieveInfoMessage();
        info.SetRetrieveInfo(new List<HealthData>(_daily.retrieve));
        Send(info);
    }

    // one of the missed day's health exchanges for the next exchange's soul, or a part of its exp by the mode's
    // share and price; the client hears the day's record again either way
    private void OnRetrieve(ReqRetrieveMessage request)
    {
        HealthData missed = _daily.retrieve.Find(data => data.Time == request.Time);
        ExchangeSetting setting = _state.Config.exchangeSettings.GetConfigById(1);
        if (missed != null && request.Type == (int)RetrieveMgr.RetrieveType.Health)
        {
            ExchangeConfig config = _state.Config.exchangeConfig.FindConfigById(missed.BuyTimes + 1);
            if (missed.HealthTimes > 0 && config != null && _player.soul >= config.AddEnergyNeedSoul)
            {
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - config.AddEnergyNeedSoul);
                ChangeAttribute(PlayerAttributeType.Health, _player.health + setting.AddEnergy);
                missed.HealthTimes--;
                missed.BuyTimes++;
                Act(SystemType.Retrieve);
            }
        }
        else if (missed != null && request.Type == (int)RetrieveMgr.RetrieveType.Exp && missed.Exp > 0)
        {
            int exp = Mathf.FloorToInt(setting.RetrieveExpPercent[request.Mode] * missed.Exp);
            int cost = Mathf.CeilToInt(exp / 100f * setting.RetrieveExpCost[request.Mode]);
            if (_player.soul >= cost)
            {
                ChangeAttribute(PlayerAttributeType.Soul, _player.soul - cost);
                missed.Exp = 0;
                AddExp(exp);
                Act(SystemType.Retrieve);
            }
        }
        SendRetrieveInfo();
    }

    // ---- the quiz ----

    // a new round: nothing answered yet, the first question
    private void StartAnswerRound()
    {
        _daily.answerNumber = 0;
        _daily.rightNum = 0;
        _daily.lastKey = 0;
        List<ExamQuestionConfig> questions = _state.Config.examQuestionConfig.ConfigList;
        _daily.answerId = questions.Count > 0 ? questions[0].Id : 0;
    }

    // the quiz is open all the stand-in's day
    private void SendAnswerInfo()
    {
        ResAnswerInfoMessage info = new ResAnswerInfoMessage();
        info.AnswerId = _daily.answerId;
        info.AnswerNumber = _daily.answerNumber;
        info.Round = _daily.round;
        info.LastKey = _daily.lastKey;
        info.RightNum = _daily.rightNum;
        DateTime now = _state.Now;
        info.LeftTime = (int)(now.Date.AddDays(1) - now).TotalSeconds;
        info.OverTime = info.LeftTime;
        List<int> ids = new List<int>(_daily.answerRewards.Keys);
        ids.Sort();
        foreach (int id in ids)
        {
            AnswerRewardState state = new AnswerRewardState();
            state.Id = id;
            state.State = _daily.answerRewards[id];
            info.GetRewardState().Add(state);
        }
        Send(info);
    }

    // an answer to the question asked, while the round has questions left: a right one counts, the rewards whose
    // score the right answers reach open, and the next question follows (the last one stays when the round ends)
    private void OnAnswer(ReqAnswerMessage request)
    {
        ExamSetting setting = _state.Config.examSetting.GetConfigById(1);
        ExamQuestionConfig question = _state.Config.examQuestionConfig.FindConfigById(_daily.answerId);
        if (question != null && _daily.answerNumber < setting.Number)
        {
            _daily.answerNumber++;
            _daily.lastKey = request.Selected;
            if (request.Selected == question.Right)
            {
                _daily.rightNum++;
            }
            foreach (ExamRewardConfig reward in _state.Config.examRewardConfig.ConfigList)
            {
                if (reward.Integral <= _daily.rightNum && _daily.answerRewards[reward.ID] == (int)AnswerMgr.RewardState.NotReach)
                {
                    _daily.answerRewards[reward.ID] = (int)AnswerMgr.RewardState.Reach;
                }
            }
            if (_daily.answerNumber < setting.Number)
            {
                List<ExamQuestionConfig> questions = _state.Config.examQuestionConfig.ConfigList;
                _daily.answerId = questions[(questions.IndexOf(question) + 1) % questions.Count].Id;
            }
            Act(SystemType.Answer);
        }
        SendAnswerInfo();
    }

    // a reached reward, once
    private void OnAnswerReward(ReqAnswerRewardMessage request)
    {
        int state;
        ExamRewardConfig config = _state.Config.examRewardConfig.FindConfigById(request.RewardId);
        if (config != null && _daily.answerRewards.TryGetValue(request.RewardId, out state) && state == (int)AnswerMgr.RewardState.Reach)
        {
            _daily.answerRewards[request.RewardId] = (int)AnswerMgr.RewardState.Rewarded;
            ResRewardResultMessage result = new ResRewardResultMessage();
            result.SystemType = (int)SystemType.Answer;
            foreach (RewardItem reward in config.Reward)
            {
                GiveReward(reward.itemId, reward.itemCount);
                ItemInfo item = new ItemInfo();
                item.ItemId = reward.itemId;
                item.ItemCount = reward.itemCount;
                result.GetRewardInfo().Add(item);
            }
            Send(result);
        }
        SendAnswerInfo();
    }

    // another round today, while rounds are left, for the round's soul
    private void OnResetAnswer()
    {
        ExamSetting setting = _state.Config.examSetting.GetConfigById(1);
        int cost = setting.RefreshCost[Math.Min(_daily.round, setting.RefreshCost.Length - 1)];
        if (_daily.round < setting.Count && _player.soul >= cost)
        {
            ChangeAttribute(PlayerAttributeType.Soul, _player.soul - cost);
            _daily.round++;
            StartAnswerRound();
        }
        SendAnswerInfo();
    }
}
