/*
 * Tracks the gang boss activities for the local player. Server list and finish messages fill the
 * per-activity ActivityInfo table and the player's own cooldown records, and a one-second timer
 * started in OnStart counts down cooldowns and close times. A challenge starts in
 * StartGangActivity, which stores the server's remaining boss HP. OnActorAdd then clamps the
 * spawned boss to that HP, OnBattleFinished reports the damage dealt, and the finish reply stores
 * the rewards before the events fire. OnLogout clears the table and stops the timer.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 公会活动(BattleSystemType.GangActivity)
/// 出战的角色(FightingCharacter)改变时发出 OnFightCharacterChangeEvent; 登出时清空
/// 帮派的活动(帮派副本表 GangInstanceConfig)：帮派等级达到 Active 时解锁，帮主或副帮主用帮派活跃度(Open)开启，
/// 开启后(Time 秒内)成员挑战它的 BOSS(关卡 LevelId 的怪物)，BOSS 的血量和各成员的伤害由服务器记下(ResGangInstanceListMessage)。
/// 一次挑战结束时把对 BOSS 的伤害发给服务器，服务器给出奖励(ResGangInstanceFinishMessage)，随后发出 OnGangActivityBattleFinishedEvent。
/// </summary>
public class GangActivityMgr : GameSystem
{
    /// <summary>
    /// Jobs are compared as numbers in CheckCanOpenActivityByJob: any job value up to 2 passes, so
    /// 1 and 2 may open and 3 may not.
    /// </summary>
    public const int OPEN_ACTIVITY_JOB = 2; // 开启活动的职位：帮主(1)和副帮主(2)

    private int _fightingCharacter;
    private int _curActivityId;
    private int _bossInitHp;      // 挑战开始时 BOSS 的剩余血量
    /// <summary>
    /// Reset to 0 when a challenge starts and filled by OnActorAdd. If the boss never spawns it
    /// stays 0, and a lost fight then reports 0 damage.
    /// </summary>
    private float _bossStartHealth; // 挑战中 BOSS 出场时的血量
    private Dictionary<int, ActivityInfo> _activities = new Dictionary<int, ActivityInfo>();
    private List<GangInstanceSelfInfo> _selfInfos = new List<GangInstanceSelfInfo>();
    private List<ItemInfo> _resourceReward = new List<ItemInfo>();
    private List<ItemInfo> _rewardItems = new List<ItemInfo>();
    private List<ItemInfo> _killReward = new List<ItemInfo>();
    /// <summary>
    /// Created only once, while null, in OnStart.
    /// </summary>
    private TimerEvent _timer;

    public event Callback<int> OnFightCharacterChangeEvent; // 新的出战角色 id
    public event Callback<int> OnSingleGangActivityUpdateEvent;   // 一个活动改变(活动 id)
    public event Callback OnAllGangActivitiesUpdateEvent;         // 所有活动改变
    public event Callback<int> OnGangActivityCloseTimeTickEvent;  // 开启中的活动关闭倒计时每秒(活动 id)
    public event Callback<int> OnGangActivityFinishedEvent;       // 活动的 BOSS 被击败(活动 id)
    public event Callback OnGangActivityBattleFinishedEvent;      // 自己的一次挑战结算了(奖励在 ResourceReward、RewardItems、KillReward)

    /// <summary>
    /// 出战的角色 id
    /// </summary>
    public int FightingCharacter
    {
        get { return _fightingCharacter; }
        set
        {
            if (_fightingCharacter == value)
            {
                return;
            }
            _fightingCharacter = value;
            if (OnFightCharacterChangeEvent != null)
            {
                OnFightCharacterChangeEvent(_fightingCharacter);
            }
        }
    }

    /// <summary>正在挑战(或要挑战)的活动 id</summary>
    public int CurActivityId
    {
        get { return _curActivityId; }
        set { _curActivityId = value; }
    }

    public ActivityInfo CurActivityInfo
    {
        get { return GetActivityInfoById(_curActivityId); }
    }

    /// <summary>挑战开始时 BOSS 的剩余血量</summary>
    public int BossInitHp
    {
        get { return _bossInitHp; }
    }

    /// <summary>上次挑战的资源奖励</summary>
    public List<ItemInfo> ResourceReward
    {
        get { return _resourceReward; }
    }

    /// <summary>上次挑战的物品奖励</summary>
    public List<ItemInfo> RewardItems
    {
        get { return _rewardItems; }
    }

    /// <summary>上次挑战击败 BOSS 的奖励(没有击败时为空)</summary>
    public List<ItemInfo> KillReward
    {
        get { return _killReward; }
    }

    /// <summary>活动的 BOSS：活动关卡的怪物</summary>
    public static int GetActivityBoss(int activityId)
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        int levelId = configMgr.GangInstancesConfig.GetConfigById(activityId).LevelId;
        // Takes the first monster listed for the activity's level as the boss; OnActorAdd and
        // OnBattleFinished match actor ids against this value.
        return configMgr.MonsterInLevelConfig.GetConfigById(levelId).MonsterId[0];
    }

    /// <summary>该职位能否开启活动</summary>
    public static bool CheckCanOpenActivityByJob(int job)
    {
        return job <= OPEN_ACTIVITY_JOB;
    }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGangInstanceListMessage += OnResGangInstanceList;
        protocol.OnResGangInstanceFinishMessage += OnResGangInstanceFinish;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.Battle.OnBattleFinishedEvent += OnBattleFinished;
        Singleton<LevelManager>.Instance.ActorAddEvent += OnActorAdd;
    }

    public override void Unit()
    {
        UnityNetWork net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResGangInstanceListMessage -= OnResGangInstanceList;
            net.Protocol.OnResGangInstanceFinishMessage -= OnResGangInstanceFinish;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.ActorAddEvent -= OnActorAdd;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (_timer == null)
        {
            _timer = Singleton<TimerEventMgr>.Instance.Add(1f, Tick, 0, TimeType.Unscaled);
        }
    }

    /// <summary>帮派等级达到活动的解锁等级(Active)</summary>
    public bool IsActivityUnlocked(int activityId)
    {
        GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
        GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(activityId);
        // HasGang is tested first, so GangDetail is never read when there is no gang.
        return gangMgr.HasGang && gangMgr.GangDetail.Level >= config.Active;
    }

    /// <summary>帮派活跃度够开启活动(Open)</summary>
    public bool HasEnoughActiveToOpen(int activityId)
    {
        GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(activityId);
        // Reads GangDetail without checking HasGang; OpenGangActivity calls it only after that
        // check has passed.
        return Singleton<GameManager>.Instance.GangMgr.GangDetail.Info.Active >= config.Open;
    }

    public bool IsActivityOpened(int activityId)
    {
        ActivityInfo info = GetActivityInfoById(activityId);
        return info != null && info.IsOpened;
    }

    public ActivityInfo GetActivityInfoById(int activityId)
    {
        ActivityInfo info;
        _activities.TryGetValue(activityId, out info);
        return info;
    }

    /// <summary>自己在活动中的信息(挑战冷却)，没有挑战过时冷却为 0</summary>
    public GangInstanceSelfInfo GetGangActivitySelfInfoByInstanceID(int activityId)
    {
        for (int i = 0; i < _selfInfos.Count; i++)
        {
            if (_selfInfos[i].InstanceId == activityId)
            {
                return _selfInfos[i];
            }
        }
        // The fallback object is not added to _selfInfos, so each call for an activity with no
        // record returns a fresh one.
        GangInstanceSelfInfo selfInfo = new GangInstanceSelfInfo();
        selfInfo.InstanceId = activityId;
        return selfInfo;
    }

    /// <summary>当前活动中成员的伤害，没有时为 null</summary>
    public GangInstanceDamageInfo GetDamageInfoByPlayerId(long playerId)
    {
        int index = GetDamageListIndexByPlayerId(playerId);
        return index < 0 ? null : CurActivityInfo.Info.GetDamageInfos()[index];
    }

    /// <summary>成员在当前活动伤害排行(服务器按伤害排好)中的位置，没有时为 -1</summary>
    public int GetDamageListIndexByPlayerId(long playerId)
    {
        // Requires CurActivityId to have an entry in the table, because CurActivityInfo is
        // dereferenced without a null check.
        List<GangInstanceDamageInfo> damageInfos = CurActivityInfo.Info.GetDamageInfos();
        for (int i = 0; i < damageInfos.Count; i++)
        {
            if (damageInfos[i].PlayerId == playerId)
            {
                return i;
            }
        }
        return -1;
    }

    /// <summary>开启活动，服务器的结果在 GangManager.OnOpenActivityResultEvent</summary>
    public OpenGangActivityResult OpenGangActivity(int activityId)
    {
        // The checks run in this order and the first failure is returned. Success only means the
        // request was sent; the outcome arrives later from the server.
        if (!Singleton<GameManager>.Instance.GangMgr.HasGang)
        {
            return OpenGangActivityResult.NotGangMember;
        }
        if (!IsActivityUnlocked(activityId))
        {
            return OpenGangActivityResult.ActivityNotUnlock;
        }
        if (IsActivityOpened(activityId))
        {
            return OpenGangActivityResult.ActivityAlreadyOpen;
        }
        if (!HasEnoughActiveToOpen(activityId))
        {
            return OpenGangActivityResult.NotEnoughActive;
        }
        ReqGangInstanceOpenMessage req = new ReqGangInstanceOpenMessage();
        req.InstanceId = activityId;
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
        return OpenGangActivityResult.Success;
    }

    /// <summary>挑战当前活动(CurActivityId)的 BOSS：出战角色对 BOSS 的战斗</summary>
    public StartGangActivityResult StartGangActivity()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        ActivityInfo info = CurActivityInfo;
        // Refusals are checked in order: activity open, boss HP, cooldown, daily challenge count,
        // and finally an ongoing battle. A player with no damage record has never challenged, so
        // chances remain.
        if (info == null || info.ActivityCloseLeftTime <= 0)
        {
            return StartGangActivityResult.ActivityNotOpen;
        }
        if (info.Info.Hp <= 0)
        {
            return StartGangActivityResult.ActivityAlreadyFinished;
        }
        if (info.ActivityCD > 0)
        {
            return StartGangActivityResult.ActivityInCD;
        }
        GangInstanceConfig config = Singleton<ConfigManager>.Instance.GangInstancesConfig.GetConfigById(_curActivityId);
        GangInstanceDamageInfo selfDamage = GetDamageInfoByPlayerId(gameMgr.MainPlayer.PlayerInfo.PlayerId);
        if (selfDamage != null && selfDamage.ChallengeNum >= config.DayTimes)
        {
            return StartGangActivityResult.NotEnoughChanllengeChance;
        }
        if (gameMgr.Battle.IsInBattle)
        {
            return StartGangActivityResult.AlreadyInBattle;
        }
        // The server's remaining HP is captured here so OnActorAdd can clamp the spawned boss to
        // it and a won fight can report exactly this amount.
        _bossInitHp = info.Info.Hp;
        _bossStartHealth = 0f;
        gameMgr.BattlePrepareMgr.ResetPrepareBattle(BattleSystemType.GangActivity, _fightingCharacter, GetActivityBoss(_curActivityId), null);
        gameMgr.Battle.StartBattle(BattleSystemType.GangActivity, config.LevelId, _fightingCharacter, 0f, null, 1);
        return StartGangActivityResult.Success;
    }

    // BOSS 出场时带着活动中的剩余血量
    private void OnActorAdd(ActorBasicState actor)
    {
        BattleMgr battle = Singleton<GameManager>.Instance.Battle;
        // Ignores every actor except the current activity's boss spawned as an enemy during a gang
        // activity battle.
        if (!battle.IsInBattle || battle.CurBattleSystemType != BattleSystemType.GangActivity
            || actor.Attack.Camp != Camp.Enemy || actor.Id != GetActivityBoss(_curActivityId))
        {
            return;
        }
        // Mathf.Min keeps the lower of the level's boss health and the server's remaining HP. For
        // example, 10000 and 6000 give 6000, which is then recorded as _bossStartHealth.
        actor.WorldBossSetHp(Mathf.Min(actor.Health, _bossInitHp));
        _bossStartHealth = actor.Health;
    }

    // 挑战结束：把对 BOSS 的伤害交给服务器
    private void OnBattleFinished(bool isSuccess)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr.Battle.CurBattleSystemType != BattleSystemType.GangActivity)
        {
            return;
        }
        int bossId = GetActivityBoss(_curActivityId);
        float bossHealth = 0f;
        // Reads the boss's current health from the enemy list, clamped at 0; if the boss is not in
        // the list, the value stays 0.
        List<ActorBasicState> enemies = Singleton<LevelManager>.Instance.GetActorList(Camp.Enemy);
        for (int i = 0; i < enemies.Count; i++)
        {
            if (enemies[i].Id == bossId)
            {
                bossHealth = Mathf.Max(enemies[i].Health, 0f);
            }
        }
        ReqGangInstanceFinishMessage req = new ReqGangInstanceFinishMessage();
        req.InstanceId = _curActivityId;
        // The character reported is the one the battle actually used, taken from the battle
        // manager rather than from FightingCharacter.
        req.CharacterId = gameMgr.Battle.CurFightCharacter;
        // A win reports all the remaining HP. A loss reports the health lost since the boss
        // spawned: 6000 at spawn with 2500 left gives 3500.
        req.Damage = isSuccess ? _bossInitHp : Mathf.RoundToInt(_bossStartHealth - bossHealth);
        Singleton<UnityNetWork>.Instance.SendMessage(req, false);
    }

    private void OnResGangInstanceList(Message message)
    {
        ResGangInstanceListMessage msg = (ResGangInstanceListMessage)message;
        // Self records are replaced first, so the loop below gives each activity its fresh record,
        // or a default one when it has none.
        _selfInfos = msg.GetSelfInfos();
        List<GangInstanceInfo> instances = msg.GetInstances();
        // An empty list clears the whole table. A non-empty list adds or updates the listed
        // activities and leaves the others in place.
        if (instances.Count == 0)
        {
            _activities.Clear();
        }
        for (int i = 0; i < instances.Count; i++)
        {
            UpdateInfo(instances[i]);
        }
        foreach (ActivityInfo info in _activities.Values)
        {
            info.UpdateActivitySelfInfo(GetGangActivitySelfInfoByInstanceID(info.Id));
        }
        if (OnAllGangActivitiesUpdateEvent != null)
        {
            OnAllGangActivitiesUpdateEvent();
        }
    }

    private void OnResGangInstanceFinish(Message message)
    {
        ResGangInstanceFinishMessage msg = (ResGangInstanceFinishMessage)message;
        // Rewards are stored before the events fire, so handlers of
        // OnGangActivityBattleFinishedEvent read this challenge's rewards.
        _resourceReward = msg.GetResourceReward();
        _rewardItems = msg.GetRewardItems();
        _killReward = msg.GetKillReward();
        UpdateInfo(msg.Info);
        if (OnSingleGangActivityUpdateEvent != null)
        {
            OnSingleGangActivityUpdateEvent(msg.Info.InstanceId);
        }
        if (OnGangActivityBattleFinishedEvent != null)
        {
            OnGangActivityBattleFinishedEvent();
        }
    }

    private void UpdateInfo(GangInstanceInfo instance)
    {
        ActivityInfo info = GetActivityInfoById(instance.InstanceId);
        if (info == null)
        {
            // A newly seen activity is only added, so OnGangActivityFinishedEvent can fire only
            // for an activity that was already in the table.
            _activities.Add(instance.InstanceId, new ActivityInfo(instance));
            return;
        }
        // HP is read before the update so the finished event fires once, on the change from alive
        // to dead: 300 then 0 fires, but 0 then 0 does not.
        bool wasAlive = info.Info.Hp > 0;
        info.UpdateActivity(instance);
        if (wasAlive && instance.Hp <= 0 && OnGangActivityFinishedEvent != null)
        {
            OnGangActivityFinishedEvent(instance.InstanceId);
        }
    }

    private void Tick()
    {
        foreach (ActivityInfo info in _activities.Values)
        {
            // Cooldowns count down on every tick. The close time and its event advance only while
            // time is left, so closed activities raise no tick events.
            info.UpdateActivityCD();
            if (info.ActivityCloseLeftTime > 0)
            {
                info.UpdateActivityCloseTime();
                if (OnGangActivityCloseTimeTickEvent != null)
                {
                    OnGangActivityCloseTimeTickEvent(info.Id);
                }
            }
        }
    }

    public override void OnLogout()
    {
        _fightingCharacter = 0;
        _curActivityId = 0;
        _activities.Clear();
        _selfInfos = new List<GangInstanceSelfInfo>();
        if (_timer != null)
        {
            // Cancelling and nulling the timer lets the next OnStart create a new one after a
            // relogin.
            _timer.Cancel();
            _timer = null;
        }
    }
}
