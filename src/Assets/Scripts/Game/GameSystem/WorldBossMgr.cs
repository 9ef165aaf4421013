/*
 * All state lives in private fields written by four protocol handlers and by BattleMgr and
 * LevelManager events, all subscribed in Init and removed in Unit. _fightStartTime also acts as
 * the open flag. OnResWorldBossEnter sets _isInBattle and caches the boss HP before starting the
 * battle, so OnActorAdd can apply it. OnBattleEnd clears _isInBattle and sends the leave request
 * only on the first end after an entry.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 世界BOSS：玩家等级达到设置的等级时解锁；活动状态(开启倒计时、是否已开战，服务器在开始游戏和状态变化时发来)、全服鼓舞 buff、同场的其他玩家，登出时清空。
/// StartBattle 向服务器请求进入，服务器同意后(带着 BOSS 的血量上限和剩余血量)进入世界BOSS关卡(BattleSystemType.WorldBoos)，BOSS 出场时用服务器的血量；
/// 战斗中 WorldBossSyncManager 上报伤害并显示服务器算出的 BOSS 剩余血量。BOSS 被击杀时服务器发来本人的伤害和奖励，奖励在奖励面板中显示，
/// 关闭奖励面板后回到主场景；中途退出(或倒下)时直接回到主场景；离开战斗时告诉服务器。
/// </summary>
public class WorldBossMgr : LevelUnlockSystem
{
    public enum BattleResult
    {
        Success,
        LevelNotEnough, //等级不足
        NotOpen,        //活动未开启
    }

    private WorldBossInfo _info = new WorldBossInfo();
    private List<int> _buffIds = new List<int>();
    private List<SyncPlayer> _syncPlayerInfo = new List<SyncPlayer>();
    private bool _isFightStart;
    private bool _isInBattle;
    private bool _isBattleConfirmed;
    /// <summary>
    /// float.MaxValue is the closed marker that StartBattle and OpenLeftTime test; any other value
    /// is a Time.realtimeSinceStartup deadline.
    /// </summary>
    private float _fightStartTime = float.MaxValue;
    private int _damage;
    private List<ItemInfo> _reward = new List<ItemInfo>();
    /// <summary>
    /// Zero means there is no server HP to apply; OnActorAdd checks this.
    /// </summary>
    private int _bossHp;
    private int _bossHpLeft;

    public const int WORLD_BOSS_LEVEL = 9101; // 世界BOSS战斗的关卡(LevelResourceConfig)
    public const int WORLD_BOSS_MONSTER = 2002; // 世界BOSS关卡的 BOSS(怪物表)

    public event Callback FightAboutToStartEvent;        // 战斗即将开始
    public event Callback FightStartStateChangedEvent;   // 战斗开始状态变化
    public event Callback BuffLevelChangedEvent;         // 鼓舞 buff 等级变化

    public WorldBossInfo Info { get { return _info; } }

    /// <summary>鼓舞给的 buff id</summary>
    public List<int> BuffIds { get { return _buffIds; } }

    /// <summary>同场的其他玩家</summary>
    public List<SyncPlayer> SyncPlayerInfo { get { return _syncPlayerInfo; } }

    public bool IsFightStart { get { return _isFightStart; } }
    public bool IsInBattle { get { return _isInBattle; } }

    /// <summary>已确认进入战斗(进场时不再播开场剧情)</summary>
    public bool IsBattleConfirmed { get { return _isBattleConfirmed; } }

    /// <summary>距战斗开始的秒数</summary>
    public float OpenLeftTime { get { return _fightStartTime == float.MaxValue ? float.MaxValue : Mathf.Max(0f, _fightStartTime - Time.realtimeSinceStartup); } }

    /// <summary>BOSS 被击杀时本人造成的伤害</summary>
    public int Damage { get { return _damage; } }

    /// <summary>BOSS 被击杀时的奖励</summary>
    public List<ItemInfo> Reward { get { return _reward; } }

    public static WorldBossSetting GetWorldBossSetting()
    {
        // Always reads the setting row with id 1.
        return Singleton<ConfigManager>.Instance.WorldBossSetting.GetConfigById(1);
    }

    protected override SystemType UnlockSystemType
    {
        get { return SystemType.WorldBoss; }
    }

    protected override int OpenLevel
    {
        // The unlock level and the check in StartBattle both come from NeedLevel.
        get { return GetWorldBossSetting().NeedLevel; }
    }

    /// <summary>用某个角色挑战世界BOSS</summary>
    public BattleResult StartBattle(int characterId)
    {
        // Level is checked before open state, so an under-level player gets LevelNotEnough even
        // while the event is closed.
        if (Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel < GetWorldBossSetting().NeedLevel)
        {
            return BattleResult.LevelNotEnough;
        }
        if (_fightStartTime == float.MaxValue)
        {
            return BattleResult.NotOpen;
        }
        ReqWorldBossEnterMessage req = new ReqWorldBossEnterMessage();
        req.CharacterId = characterId;
        // Success only means the request was sent; the battle starts in OnResWorldBossEnter if the
        // server accepts.
        Singleton<UnityNetWork>.Instance.SendMessage(req);
        return BattleResult.Success;
    }

    public override void Init()
    {
        // Every subscription added here is removed in Unit.
        base.Init();
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResWorldBossStateMessage += OnResWorldBossState;
        protocol.OnResWorldBossEnterMessage += OnResWorldBossEnter;
        protocol.OnResWorldBossSyncPlayerMessage += OnResWorldBossSyncPlayer;
        protocol.OnResWorldBossFinishMessage += OnResWorldBossFinish;
        Singleton<GameManager>.Instance.Battle.OnBattleEndEvent += OnBattleEnd;
        Singleton<GameManager>.Instance.Battle.OnBattleFinishedEvent += OnBattleFinished;
        Singleton<LevelManager>.Instance.ActorAddEvent += OnActorAdd;
    }

    public override void Unit()
    {
        base.Unit();
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        // Each singleton is null-checked before unsubscribing, since Unit can run when it no
        // longer exists.
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResWorldBossStateMessage -= OnResWorldBossState;
            protocol.OnResWorldBossEnterMessage -= OnResWorldBossEnter;
            protocol.OnResWorldBossSyncPlayerMessage -= OnResWorldBossSyncPlayer;
            protocol.OnResWorldBossFinishMessage -= OnResWorldBossFinish;
        }
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.Battle.OnBattleEndEvent -= OnBattleEnd;
            gameMgr.Battle.OnBattleFinishedEvent -= OnBattleFinished;
        }
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.ActorAddEvent -= OnActorAdd;
        }
    }

    private void OnResWorldBossState(Message message)
    {
        ResWorldBossStateMessage res = (ResWorldBossStateMessage)message;
        // State 0 means closed; any other state sets the deadline LeftTime seconds from now, so
        // LeftTime 60 at realtime 500 gives 560.
        _fightStartTime = res.State == 0 ? float.MaxValue : Time.realtimeSinceStartup + res.LeftTime;
        // Only state 2 counts as started. The events fire only when this flag flips, but the
        // deadline above is refreshed on every message.
        bool isFightStart = res.State == 2;
        if (isFightStart == _isFightStart)
        {
            return;
        }
        _isFightStart = isFightStart;
        // On a flip to started, FightAboutToStartEvent fires before FightStartStateChangedEvent;
        // on a flip back, only the latter fires.
        if (_isFightStart && FightAboutToStartEvent != null)
        {
            FightAboutToStartEvent();
        }
        if (FightStartStateChangedEvent != null)
        {
            FightStartStateChangedEvent();
        }
    }

    private void OnResWorldBossEnter(Message message)
    {
        ResWorldBossEnterMessage res = (ResWorldBossEnterMessage)message;
        // Any nonzero Result is a refusal, so no state changes and no battle starts.
        if (res.Result != 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("worldBoss enter refused: " + res.Result);
            }
            return;
        }
        _isInBattle = true;
        // Records whether the fight had already started when entry was accepted; IsBattleConfirmed
        // exposes this.
        _isBattleConfirmed = _isFightStart;
        _damage = 0;
        // Results from a previous kill are reset before the new battle.
        _reward = new List<ItemInfo>();
        _bossHp = res.BossHp;
        _bossHpLeft = res.HpLeft;
        // The flags and HP are set before StartBattle so OnActorAdd sees them for actors added
        // during the battle.
        Singleton<GameManager>.Instance.Battle.StartBattle(BattleSystemType.WorldBoos, WORLD_BOSS_LEVEL, res.CharacterId, 0f, null, 1);
    }

    private void OnResWorldBossSyncPlayer(Message message)
    {
        ResWorldBossSyncPlayerMessage res = (ResWorldBossSyncPlayerMessage)message;
        long selfId = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerId;
        _syncPlayerInfo.Clear();
        foreach (PlayerSyncInfo info in res.GetPlayerSyncInfo())
        {
            // Skips the local player and any player with no character, and keeps only the first
            // character of each.
            if (info.PlayerId == selfId || info.GetCharacterSyncInfo().Count == 0)
            {
                continue;
            }
            SyncPlayer player = new SyncPlayer();
            player.player = info;
            player.character = info.GetCharacterSyncInfo()[0];
            _syncPlayerInfo.Add(player);
        }
    }

    private void OnResWorldBossFinish(Message message)
    {
        ResWorldBossFinishMessage res = (ResWorldBossFinishMessage)message;
        _damage = res.Damage;
        // Reward stays set after the battle ends, until the next accepted entry or logout.
        _reward = res.GetReward();
        UIManager uiMgr = Singleton<UIManager>.Instance;
        // The close handler is attached only when the panel actually opens; otherwise nothing here
        // ends the battle.
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            OpenClosePanel rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
            rewardPanel.GetComponent<RewardPanel>().UpdateReward(_reward);
            rewardPanel.OnCloseFinishedEvent += OnRewardClosed;
        }
    }

    // 看完奖励回到主场景
    private void OnRewardClosed()
    {
        // Unsubscribes first so a later reward panel does not call back here.
        Singleton<UIManager>.Instance.GetPanel(PanelType.RewardPanel).OnCloseFinishedEvent -= OnRewardClosed;
        // Ends the battle only while still in it; if OnBattleEnd already ran, closing the panel
        // does nothing more.
        if (_isInBattle)
        {
            Singleton<GameManager>.Instance.Battle.EndBattle(true);
        }
    }

    // BOSS 出场时用服务器的血量上限和剩余血量
    private void OnActorAdd(ActorBasicState actor)
    {
        // The _bossHp > 0 check skips the override when the cached maximum is 0, as it is after
        // logout.
        if (_isInBattle && actor.MiscType == ActorMiscType.FinalBoss && _bossHp > 0)
        {
            // MaxHealth is stored through ActorInitializer.Encrypt, while the current HP is passed
            // to WorldBossSetHp as a plain value.
            actor.Attributes.MaxHealth = ActorInitializer.Encrypt(_bossHp);
            actor.WorldBossSetHp(_bossHpLeft);
        }
    }

    // 中途退出或倒下：没有结算，回到主场景
    private void OnBattleFinished(bool isSuccess)
    {
        // A successful finish is left to OnResWorldBossFinish and the reward panel.
        if (_isInBattle && !isSuccess)
        {
            Singleton<GameManager>.Instance.Battle.EndBattle(true);
        }
    }

    private void OnBattleEnd()
    {
        if (!_isInBattle)
        {
            return;
        }
        // Cleared before sending, so a repeated end event sends the leave message only once.
        _isInBattle = false;
        _syncPlayerInfo.Clear();
        Singleton<UnityNetWork>.Instance.SendMessage(new ReqWorldBossLeaveMessage());
    }

    /// <summary>
    /// Linear search of the other players; it returns null for the local player or an unknown id.
    /// </summary>
    public PlayerSyncInfo GetOtherPlayerInfoById(long id)
    {
        for (int i = 0; i < _syncPlayerInfo.Count; i++)
        {
            if (_syncPlayerInfo[i].player.PlayerId == id)
            {
                return _syncPlayerInfo[i].player;
            }
        }
        return null;
    }

    public override void OnLogout()
    {
        // Restores every field to its constructed default; the event subscriptions stay in place.
        _bossHp = _bossHpLeft = 0;
        _info = new WorldBossInfo();
        _buffIds.Clear();
        _syncPlayerInfo.Clear();
        _isFightStart = false;
        _isInBattle = false;
        _isBattleConfirmed = false;
        _fightStartTime = float.MaxValue;
        _damage = 0;
        _reward = new List<ItemInfo>();
    }
}
