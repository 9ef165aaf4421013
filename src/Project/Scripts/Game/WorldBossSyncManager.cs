using UnityEngine;
using System;
using System.Collections.Generic;
using HutongGames.PlayMaker;
using LitJson;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

/// <summary>
/// Runs the client side of a shared world-boss fight: it tracks the local player and the boss,
/// batches damage dealt to the boss and reports it with the player's stats to the server, and
/// applies the server's boss-HP replies. Damage arrives through the boss's
/// OnWorldBossHurtHealthChangedEvent into _hitDamage, and DamageTick, started when the boss
/// appears, flushes it through SendDamage; health changes alone also trigger a zero-damage report.
/// Level, fight and buff events from LevelManager and the world boss manager drive rest state,
/// invincibility, buffs and positioning. Other players listed in SyncPlayerInfo are spawned as
/// simulated enemy-camp actors at random x positions and removed when the fight is about to start
/// or the boss appears.
/// </summary>
public class WorldBossSyncManager : SceneSingleton<WorldBossSyncManager> {

    /// <summary>
    /// Named float that overrides a same-named float variable on a spawned player's
    /// behaviour-simulation FSM.
    /// </summary>
    [Serializable]
    public struct PlayerPosData
    {
        public string name;
        public float value;
    }

    private const int OTHER_PLAYER_SORTING_ORDER = 1;
	private const int PLAYER_SORTING_ORDER = 1000;
    private const float TICK_INTERVAL = 0.1f;

    /// <summary>
    /// Inclusive x range from which each other player's spawn position is drawn.
    /// </summary>
    public float leftBorder;
    public float rightBorder;
    public float otherPlayerY = 1;
    public List<PlayerPosData> playerPosDataList;
    /// <summary>
    /// Only its x is used, as the x the local player is moved to before the fight.
    /// </summary>
    public Vector3 playerGroundPos;

    /// <summary>
    /// Delegates executed at level start, before other players are spawned.
    /// </summary>
    public List<EventDelegate> onLevelStart;

    private ActorAIType _bossAi;
    private ActorBasicState _player;
    private ActorBasicState _boss;

    /// <summary>
    /// Boss damage accumulated since the last report; it stays a float so fractional hits add up
    /// before rounding up.
    /// </summary>
    private float _hitDamage;
    /// <summary>
    /// Last health value reported, rounded up; compared by PlayerActorHealth to suppress repeat
    /// reports.
    /// </summary>
    private int _playerActorHealth;

    /// <summary>
    /// prefab -> count.
    /// </summary>
    private Dictionary<string, int> _safePrefabDic = new Dictionary<string, int>();    
    private List<ActorGather> _otherPlayerList = new List<ActorGather>();

    /// <summary>
    /// Handle to the damage tick timer, kept so ClearTimer can cancel it.
    /// </summary>
    private TimerEvent _damageTEvent;

    /// <summary>
    /// All subscriptions are made here and removed in OnDestroy, which null-checks each manager
    /// because it may already be gone at teardown.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();
        var net = Singleton<UnityNetWork>.Instance;
        net.Protocol.OnResWorldBossHPLeftMessage += ResWorldBossHPLeft;

        var manager = Singleton<LevelManager>.Instance;
        manager.LevelStartEvent += OnLevelStart;
        manager.LevelLoadedEvent += OnLevelLoaded;
        manager.PlayerSpawnEvent += OnPlayerSpawn;
        manager.PlayerDyingEvent += OnPlayerDie;
        manager.BossAppearEvent += OnBossAppear;

        var worldBossMgr = Singleton<GameManager>.Instance.WorlBossMgr;
        worldBossMgr.FightStartStateChangedEvent += OnFightStart;
        worldBossMgr.FightAboutToStartEvent += OnFightAboutToStart;
        worldBossMgr.BuffLevelChangedEvent += OnBuffLevelChanged;
    }

    protected override void OnDestroy()
    {
        var manager = Singleton<LevelManager>.Instance;
        if (manager != null)
        {
            manager.LevelStartEvent -= OnLevelStart;
            manager.LevelLoadedEvent -= OnLevelLoaded;
            manager.PlayerSpawnEvent -= OnPlayerSpawn;
            manager.PlayerDyingEvent -= OnPlayerDie;
            manager.BossAppearEvent -= OnBossAppear;
        }
        var net = Singleton<UnityNetWork>.Instance;
        if (net != null)
        {
            net.Protocol.OnResWorldBossHPLeftMessage -= ResWorldBossHPLeft;
        }
        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            var worldBossMgr = gameMgr.WorlBossMgr;
            worldBossMgr.FightStartStateChangedEvent -= OnFightStart;
            worldBossMgr.FightAboutToStartEvent -= OnFightAboutToStart;
            worldBossMgr.BuffLevelChangedEvent -= OnBuffLevelChanged;
        }
        // Cancelling the timer stops DamageTick from running after this object is destroyed.
        ClearTimer();
        base.OnDestroy();
    }

    #region buffLv
    private void OnBuffLevelChanged()
    {
        // Buffs are applied only to a live player; InitActor reapplies them on each spawn.
        if (_player == null)
            return;
        AddOrUpdateBuffLv();
    }

    private void AddOrUpdateBuffLv()
    {
        var worldMgr = Singleton<GameManager>.Instance.WorlBossMgr;
        int buffLv = worldMgr.Info.buffLevel;
        // Buff level 0 means no world-boss buff is applied.
        if (buffLv == 0)
            return;

        for (int i = 0; i < worldMgr.BuffIds.Count; i++)
        {
            // Every buff id in the manager's list gets the same current level.
            _player.Attack.AddOrUpdateBuff(worldMgr.BuffIds[i], 1, buffLv);
        }
    }
    #endregion

    #region player

    private void OnPlayerSpawn(ActorBasicState actor)
    {
        // Player events are ignored while this object is inactive in the hierarchy.
        if (!gameObject.activeInHierarchy)
            return;
        InitActor(actor);
    }

    private void OnPlayerDie(ActorBasicState actor)
    {
        if (!gameObject.activeInHierarchy)
            return;
        SetActor(null);
    }

    private void SetActor(ActorBasicState actor)
    {
        if (_player != null)
        {
            UnInitActor();
        }
        if (actor == null)
            return;
        InitActor(actor);
    }

    private void UnInitActor()
    {
        if (_player != null)
        {
            // Pending damage is rounded up and reported before the player is dropped, because
            // SendDamage reads the player's stats; zeroing _playerActorHealth directly skips the
            // setter's extra zero-damage report.
            int damage = Mathf.CeilToInt(_hitDamage);
            _hitDamage = 0f;
            _playerActorHealth = 0;
            SendDamage(damage);
            _player = null;
        }
    }

    private void InitActor(ActorBasicState actor)
    {
        // Setting _player first lets the health setter and buff update below read it.
        _player = actor;

        var isStart = Singleton<GameManager>.Instance.WorlBossMgr.IsFightStart;
        // Before the fight starts the controller is put into rest state, which OnFightStart lifts;
        // a player spawning mid-fight instead gets temporary invincibility.
        if (!isStart)
        {
            Singleton<LevelManager>.Instance.PlayerController.SetRestState(true);
        }
        else
        {
            _player.SetInvincible(true, 1f);
        }
        // A changed rounded health triggers a zero-damage report through the setter.
        PlayerActorHealth = Mathf.CeilToInt(_player.Health);

        AddOrUpdateBuffLv();
    }

    #endregion

    #region boss step

    private void InitBoss(ActorBasicState actor)
    {
        // Unsubscribing from the previous boss keeps its damage from being added after it is
        // replaced or removed.
        if (_boss != null)
        {
            _boss.OnWorldBossHurtHealthChangedEvent -= OnHitBossDamage;
            _boss = null;
        }

        if (actor == null)
            return;
        _boss = actor;
        _boss.OnWorldBossHurtHealthChangedEvent += OnHitBossDamage;
    }

    private void OnBossAppear(ActorBasicState actor, bool isAppear)
    {
        // Other players are removed and the old timer cancelled whether the boss appears or
        // disappears; the tick is restarted only on appearance.
        DespawnOtherPlayer();

        ActorBasicState bossActor = isAppear ? actor : null;
        InitBoss(bossActor);
        ClearTimer();

        if (isAppear)
        {
            _damageTEvent = Singleton<TimerEventMgr>.Instance.Add(0f, DamageTick, 0, 0.5f, 
                                                                  TimeType.Unscaled);
        }
    }

    private void ClearTimer()
    {
        if (_damageTEvent != null)
        {
            _damageTEvent.Cancel();
            _damageTEvent = null;
        }
    }

    private void OnHitBossDamage(float damage)
    {
        _hitDamage += damage;
    }

    private int PlayerActorHealth
    {
        get { return _playerActorHealth; }
        // Sends a report only when the rounded health changes, so health 99.2 and then 99.9 (both
        // 100) produce a single message.
        set
        {
            if (_playerActorHealth == value)
                return;
            _playerActorHealth = value;
            SendDamage(0);
        }
    }

    private void DamageTick()
    {
        if (_player == null)
        {
            return;
        }
        // Pending damage wins: 12.3 accumulated becomes a report of 13 and resets to 0; with no
        // damage the tick just refreshes health, which reports only on change.
        if (_hitDamage > 0f)
        {
            SendDamage(Mathf.CeilToInt(_hitDamage));
            _hitDamage = 0f;
        }
        else
        {
            PlayerActorHealth = Mathf.CeilToInt(_player.Health);
        }
    }
    #endregion

    private void SendDamage(int damage)
    {
        var worldBossMgr = Singleton<GameManager>.Instance.WorlBossMgr;
        // Outside a world-boss battle nothing is sent and any damage passed in is dropped.
        if (!worldBossMgr.IsInBattle)
        {
            if (Global.DEBUG)
                Debug.LogWarning("not in worldBoss battle");
            return;
        }
        ReqCharatorDamageMessage msg = new ReqCharatorDamageMessage();
        msg.BossHurt = damage;
        int atk = Mathf.CeilToInt(_player.Attack.BaseAtk);
        int def = Mathf.CeilToInt(_player.BaseDefence);
        int sta = Mathf.CeilToInt(_player.MaxStamina);
        // Crit is scaled by 10000 and rounded up, so 0.25 is sent as 2500; the other stats are
        // rounded up unchanged.
        int crit = Mathf.CeilToInt(_player.Attack.BaseAbilityCrit * 10000f);
        msg.CharatorId = _player.Id;
        msg.HpLeft = Mathf.CeilToInt(_player.Health);
        msg.Atk = atk;
        msg.Def = def;
        msg.Sta = sta;
        msg.Crit = crit;
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    private void OnFightAboutToStart()
    {
        if (_player == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("worldBoss curActor is null");
            return;
        }
        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            // Unsubscribing here means the repositioning runs at most once per instance, and only
            // after a player exists.
            gameMgr.WorlBossMgr.FightAboutToStartEvent -= OnFightAboutToStart;
        }
        var pos = _player.transform.position;

        // Only x moves to playerGroundPos.x; y and z keep the player's current values.
        _player.transform.position = new Vector3(playerGroundPos.x, pos.y, pos.z);
        _player.Orienter.IsFacingRight = true;

        DespawnOtherPlayer();
    }

    private void OnFightStart()
    {
        if (!gameObject.activeInHierarchy)
            return;
        var isStart = Singleton<GameManager>.Instance.WorlBossMgr.IsFightStart;
        // The event fires on state changes either way; only the transition into started releases
        // the rest state.
        if (!isStart)
            return;
        var manager = Singleton<LevelManager>.Instance;
        manager.PlayerController.SetRestState(false);
    }

    #region spawn & despawn

    private void OnLevelLoaded()
    {
        if (!gameObject.activeInHierarchy)
            return;
    }

    private void OnLevelStart()
    {
        if (!gameObject.activeInHierarchy)
            return;
        EventDelegate.Execute(onLevelStart);

        SpawnOtherPlayer();
    }

    

    private void PreSpawnPlayer()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        int curCharacter = gameMgr.Mission.FightingCharacter;
        int curStage = 0;
        Character character = gameMgr.MainPlayer.FindCharacterById(curCharacter);
        if (character != null)
        {
            curStage = character.Stage;
        }
        string prefab = GetSafePrefabName(curCharacter, curStage);
        _safePrefabDic.Add(prefab, 1);

        var syncInfoList = SyncPlayerInfo;
        for (int i = 0; i < syncInfoList.Count; i++)
        {
            var syncPlayer = syncInfoList[i];
            var charId = syncPlayer.character;
            prefab = GetSafePrefabName(charId.CharacterId, charId.StageLevel);
            if (prefab == null)
            {
                continue;
            }

            int cnt;
            if (_safePrefabDic.TryGetValue(prefab, out cnt))
            {
                _safePrefabDic[prefab] = ++cnt;
            }
            else
            {
                _safePrefabDic.Add(prefab, 1);
            }
        }

        var ardMgr = Singleton<ActorResourceManager>.Instance;
        foreach (var item in _safePrefabDic)
        {
            ardMgr.PreSpawnSync(item.Key, item.Value, true, true);
        }
        _safePrefabDic.Clear();
    }

    private void SpawnOtherPlayer()
    {
        var syncInfoList = SyncPlayerInfo;
        // An empty list returns before DespawnOtherPlayer, so players already spawned stay in
        // place.
        if (syncInfoList.Count == 0)
        {
            if (Global.DEBUG)
                Debug.Log("No OtherPlayer Info!");
            return;
        }

        // Existing other players are removed first so a repeated level start does not duplicate
        // them.
        DespawnOtherPlayer();

        for (int i = 0; i < syncInfoList.Count; i++)
        {
            SpawnOtherPlayerImpl(i);
        }
    }

    private void DespawnOtherPlayer()
    {
        var ardMgr = Singleton<ActorResourceManager>.Instance;
        for (int i = 0; i < _otherPlayerList.Count; i++)
        {
            _otherPlayerList[i].Despawn();
        }
        _otherPlayerList.Clear();
    }

    private List<SyncPlayer> SyncPlayerInfo
    {
        get { return Singleton<GameManager>.Instance.WorlBossMgr.SyncPlayerInfo; }
    }

    private void SpawnOtherPlayerImpl(int index)
    {
        var syncInfoList = SyncPlayerInfo;
        var syncPlayer = syncInfoList[index];
        CharacterSyncInfo charId = syncPlayer.character;

        var prefab = GetSafePrefabName(charId.CharacterId, charId.StageLevel);
        CharacterSyncInfo charName = syncPlayer.character;

        var worldPos = Random.Range(leftBorder, rightBorder);
        var pos = new Vector3(worldPos, otherPlayerY, 0);
        var playerId = syncPlayer.player.PlayerId;
        // Sorting order rises with the list index, so later players draw over earlier ones.
        int sortingOrder = OTHER_PLAYER_SORTING_ORDER + index;
        var data = new ActorAssemblyInfo(charName.CharacterId, charName.StageLevel, Camp.Enemy, syncPlayer.player.SoulPressStage, syncPlayer.player.KnifeId, 
                                         pos, sortingOrder, playerId, charName);
        var ardMgr = new ActorGather();
        var playerTransform = ardMgr.Spawn(data, true, sortingOrder);
        // A failed spawn is skipped and not tracked, so DespawnOtherPlayer never sees it.
        if (playerTransform == null)
        {
            return;
        }
        InitCharacterFsm(playerTransform.gameObject);
        _otherPlayerList.Add(ardMgr);
    }

    private void InitCharacterFsm(GameObject owner)
    {
        // The command and control FSMs are switched off so the actor is driven only by the
        // behaviour-simulation FSM enabled below.
        PlayMakerFSM fluckyFsm = ActionUtils.GetGameObjectFsm(owner, "PlayerCommandFSM");
        if (fluckyFsm != null)
        {
            fluckyFsm.enabled = false;
        }

        fluckyFsm = ActionUtils.GetGameObjectFsm(owner, "PlayerControllFsm");
        if (fluckyFsm != null)
        {
            fluckyFsm.enabled = false;
        }

        fluckyFsm = ActionUtils.GetGameObjectFsm(owner, "PlayerBehaviorSimulateFSM");
        if (fluckyFsm != null)
        {
            fluckyFsm.enabled = true;
            foreach (var item in fluckyFsm.FsmVariables.FloatVariables)
            {
                float varValue = FindFloatVariablesData(item.Name);
                // A value of 0 means no entry was found, so a configured 0 leaves the FSM's own
                // value unchanged.
                if (varValue == 0)
                    continue;
                item.Value = varValue;
            }
        }
    }

    private float FindFloatVariablesData(string variableName)
    {
        // The first entry whose name matches wins; 0 is returned when none does.
        for (int i = 0; i < playerPosDataList.Count; i++)
        {
            var item = playerPosDataList[i];
            if (item.name == variableName)
            {
                return item.value;
            }
        }
        return 0;
    }

    #region Util func
    private static string GetSafePrefabName(int characterId, int stage)
    {
        CharacterConfigs characterConfig = Singleton<ConfigManager>.Instance.Character;
        CharacterConfig character = characterConfig.GetConfigById(characterId);
        if (character == null)
        {
            // An unknown character id yields an empty string rather than null.
            return string.Empty;
        }
        var config = CharacterResourceConfig.GetResource(character.ResourceId, stage);
        return config.simplePrefab;
    }

    #endregion

    #endregion

    #region net
    private void ResWorldBossHPLeft(Message arg)
    {
        ResWorldBossHPLeftMessage msg = arg as ResWorldBossHPLeftMessage;
        int hpLeft = msg.HpLeft;
        // Replies arriving after the boss has died or been cleared are ignored.
        if (_boss == null || !_boss.IsAlive)
        {
            if (Global.DEBUG)
                Debug.LogWarning("WorldBoss already die or not exist");
            return;
        }
        if (hpLeft < 0)
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("WorldBoss leftHp:{0} is invalid", hpLeft));
            // Negative HP from the server is clamped to 0 before it is applied.
            hpLeft = 0;
        }

        _boss.WorldBossSetHp(hpLeft);
    }
    #endregion

}
