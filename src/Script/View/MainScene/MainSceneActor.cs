/*
 * Spawns and maintains the main player's actor and the synced other players' actors in the main
 * scene, with ActorAssemblyInfo carrying what an ActorGather needs to build one actor. Init
 * subscribes to game manager events and pre-spawns the prefabs the current players need.
 * SpawnAllPlayer builds the main player and, when the scene manager reports other-player info, the
 * others; UnInit removes the subscriptions and despawns everything. Later events rebuild the main
 * player, its knife, its soul press effect or the whole other-player list. The main player's
 * command-finish events are forwarded through OnPlayerDoCommandEvent.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

//	MainSceneActor.cs
#region Info Class
public struct ActorAssemblyInfo
{
    /// <summary>
    /// playerId defaults to 0 and character to null, which is how SpawnPlayer builds the main
    /// player's info.
    /// </summary>
    public ActorAssemblyInfo(int charId, int stage, Camp camp,
        int soulPressStage, int knifeId, Vector3 pos, int sortOrder, long playerId = 0, CharacterSyncInfo character = null)
    {
        _charId = charId;
        _stage = stage;
        _camp = camp;
        _soulPressStage = soulPressStage;
        _knifeSkinId = knifeId;
        _actorPos = pos;
        _sortOrder = sortOrder;
        _playerId = playerId;
        _character = character;
    }

    public int CharId
    {
        get { return _charId; }
    }

    public int Stage
    {
        get { return _stage; }
    }

    public Camp Camp
    {
        get { return _camp; }
    }

    /// <summary>
    /// The only settable property; every other value is fixed at construction or reset by Clear.
    /// </summary>
    public int SoulPressStage
    {
        get { return _soulPressStage; }
        set { _soulPressStage = value; }
    }

    public int KnifeSkinId
    {
        get { return _knifeSkinId; }
    }

    public Vector3 ActorPos
    {
        get { return _actorPos; }
    }

    public long PlayerId
    {
        get { return _playerId; }
    }

    public CharacterSyncInfo CharacterSyncInfo
    {
        get { return _character; }
    }

    public int SortOrder
    {
        get { return _sortOrder; }
    }

    /// <summary>
    /// Resets every field, with the camp set to Camp.Player and the character reference to null.
    /// </summary>
    public void Clear()
    {
        _charId = 0;
        _stage = 0;
        _camp = Camp.Player;
        _soulPressStage = 0;
        _knifeSkinId = 0;
        _actorPos = Vector3.zero;
        _sortOrder = 0;
        _playerId = 0;
        _character = null;
    }

    private int _charId;
    private int _stage;
    private Camp _camp;
    private int _soulPressStage;
    private int _knifeSkinId;
    private Vector3 _actorPos;
    private long _playerId;
    private CharacterSyncInfo _character;
    private int _sortOrder;
}
#endregion

public class MainSceneActorUtil : SceneSingleton<MainSceneActorUtil>
{
    /// <summary>
    /// Horizontal range for other players' random x, which UnityEngine.Random.Range draws from with
    /// both ends included.
    /// </summary>
    public float leftBorder;
    public float rightBorder;
    public float otherPlayerY = 1f; //生成其他玩家的高度
    public float cameraPanningDelay = 1f;
    /// <summary>
    /// Main player positions indexed by the SceneType cast to int; Awake warns in debug builds when
    /// there are fewer than two.
    /// </summary>
    public List<Vector3> playerLocation;
    /// <summary>
    /// Raised with the command type each time the main player's PlayerCommand reports that it
    /// finished.
    /// </summary>
    public event Callback<PlayerCommandType> OnPlayerDoCommandEvent;

    private const int OTHER_PLAYER_SORTING_ORDER = 1;
    /// <summary>
    /// Sort order for the main player, far above the 1 + index orders that other players get.
    /// </summary>
    private const int PLAYER_SORTING_ORDER = 1000;
    private const float TICK_INTERVAL = 0.1f;

    private PlayerCommand _mainPlayerCommand;
    /// <summary>
    /// Created once and reused: each respawn despawns it and spawns again into the same
    /// ActorGather.
    /// </summary>
    private ActorGather _mainPlayer = new ActorGather();
    private List<ActorGather> _otherPlayerList = new List<ActorGather>();
    /// <summary>
    /// Scratch map from prefab name to instance count, filled and emptied within PreSpawn.
    /// </summary>
    private Dictionary<string, int> _preSpawnPrefabDic = new Dictionary<string, int>();

    protected override void Awake()
    {
        base.Awake();
        if (Global.DEBUG && playerLocation.Count < 2)
        {
            Debug.LogWarning("Scene target list is invalid!");
        }
    }

    /// <summary>
    /// The main player is built first, and the others only when GetOtherPlayerInfos returns true.
    /// </summary>
    public void SpawnAllPlayer()
    {
        SpawnPlayer();

        if (Singleton<GameManager>.Instance.MainSceneMgr.GetOtherPlayerInfos())
        {
            SpawnOtherPlayer();
        }
    }

    /// <summary>
    /// Pairs with UnInit, which removes the same seven handlers; PreSpawn runs after the
    /// subscriptions and warms the resource manager with the prefabs the current players need.
    /// </summary>
    public void Init()
    {

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.MainSceneMgr.OtherPlayerInfoChangedEvent += SpawnOtherPlayer;
        gameMgr.Mission.OnFightingCharacterChangedEvent += OnFightingCharacterChanged;
        gameMgr.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
        gameMgr.SoulPressMgr.AttributesChangedEvent += OnSoulPressEffect;             
        gameMgr.KnifeMgr.KnifeSkinStagechangeEvent += OnKnifeSkinChage;
        gameMgr.KnifeMgr.KnifeSkinOver += OnKnifeSkinOver;
        gameMgr.KnifeMgr.OnKnifeChangeEvent += OnKnifeEffect;
        PreSpawn();
    }

    /// <summary>
    /// Handlers are removed only while the game manager exists, but the main player is always
    /// despawned, its command listener detached and all other players despawned.
    /// </summary>
    public void UnInit()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainSceneMgr.OtherPlayerInfoChangedEvent -= SpawnOtherPlayer;
            gameMgr.Mission.OnFightingCharacterChangedEvent -= OnFightingCharacterChanged;
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
            gameMgr.SoulPressMgr.AttributesChangedEvent -= OnSoulPressEffect;
            gameMgr.KnifeMgr.KnifeSkinOver -= OnKnifeSkinOver;
            gameMgr.KnifeMgr.KnifeSkinStagechangeEvent -= OnKnifeSkinChage;
            gameMgr.KnifeMgr.OnKnifeChangeEvent -= OnKnifeEffect;
        }
        _mainPlayer.Despawn();
        if (_mainPlayerCommand != null)
        {
            _mainPlayerCommand.PlayerCommandFinishEvent -= OnPlayerCommandFinish;
            _mainPlayerCommand = null;
        }

        DespawnOtherPlayer();        
    }

    // 生成其它玩家
    void SpawnOtherPlayer()
    {
        List<MainSceneMgr.SyncPlayer> playerList = Singleton<GameManager>.Instance.MainSceneMgr.OtherPlayerList;
        // An empty list returns early and leaves the current other players in place; only a
        // non-empty list despawns and rebuilds them all.
        if (playerList.Count == 0)
        {
            if (Global.DEBUG)
                Debug.Log("No OtherPlayer Info!");
            return;
        }
        
        DespawnOtherPlayer();

        for (int i = 0; i < playerList.Count; ++i)
        {
            SpawnOtherPlayerImpl(i);
        }
    }

    /// <summary>
    /// Places the player at a random x between the borders at height otherPlayerY, in the enemy
    /// camp, with sort order 1 + index; for example, index 2 gets order 3.
    /// </summary>
    void SpawnOtherPlayerImpl(int index)
    {
        List<MainSceneMgr.SyncPlayer> syncPlayerList = Singleton<GameManager>.Instance.MainSceneMgr.OtherPlayerList;
        MainSceneMgr.SyncPlayer syncPlayer = syncPlayerList[index];
        CharacterSyncInfo character = syncPlayer.character;
        float randomPosX = UnityEngine.Random.Range(leftBorder, rightBorder);
        Vector3 v = new Vector3(randomPosX, otherPlayerY, 0);
        long id = syncPlayer.player.PlayerId;
        int order = 1 + index;

        ActorAssemblyInfo info = new ActorAssemblyInfo(
                character.CharacterId,
                character.StageLevel,
                Camp.Enemy,
                syncPlayer.player.SoulPressStage,
                syncPlayer.player.KnifeId,
                v,
                order,
                id,
                character);
        ActorGather actor = new ActorGather();
        actor.Spawn(info);
        if (actor == null)
        {
            return;
        }
        _otherPlayerList.Add(actor);
    }

    /// <summary>
    /// Returns an empty string when the character has no config, and otherwise the simplePrefab of
    /// the resource for that config's resource id and the given stage.
    /// </summary>
    public static string GetSafePrefabName(int characterId, int stage)
    {
        CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(characterId);
        if (characterConfig == null)
            return string.Empty;

        CharacterResourceConfig.CharacterResource resource = CharacterResourceConfig.GetResource(characterConfig.ResourceId, stage);
        return resource.simplePrefab;
    }

    /// <summary>
    /// Detaching the old command listener and despawning first means repeated calls leave a single
    /// actor with a single listener.
    /// </summary>
    void SpawnPlayer()
    {
        if (_mainPlayerCommand != null)
        {
            _mainPlayerCommand.PlayerCommandFinishEvent -= OnPlayerCommandFinish;
        }
        _mainPlayer.Despawn();

        GameManager gameMgr = Singleton<GameManager>.Instance;
        Character currentCharacter = gameMgr.MainPlayer.GetCharacterById(gameMgr.Mission.FightingCharacter);
        Vector3 v = GetPlayerPosition();
        // The scene's base position is used, but a non-zero position recorded in _mainPlayer.Info
        // keeps its x: base (0, -1, 0) with a recorded x of 4.5 gives (4.5, -1, 0).
        Vector3 recordV = _mainPlayer.Info.ActorPos;
        if (recordV != Vector3.zero)
        {
            v.x = recordV.x;
        }
        int charId = currentCharacter.CharId;
        int stage = currentCharacter.Stage;
        int spStage = gameMgr.SoulPressMgr.EffectStage;
        int knifeId = gameMgr.KnifeMgr.KnifeId;

        ActorAssemblyInfo info = new ActorAssemblyInfo(
                charId,
                stage,
                Camp.Player,
                spStage,
                knifeId,
                v,
                PLAYER_SORTING_ORDER);

        Transform trans = _mainPlayer.Spawn(info);
        if (trans != null)
        {
            _mainPlayerCommand = trans.GetComponent<PlayerCommand>();

            // A missing PlayerCommand leaves _mainPlayerCommand null, so PlayerMoveToTarget does
            // nothing and no finish events are forwarded.
            if (_mainPlayerCommand == null)
            {
                if (Global.DEBUG)
                    Debug.LogWarning("PlayerCommand not bind!");
                return;
            }
           _mainPlayerCommand.PlayerCommandFinishEvent += OnPlayerCommandFinish;
        }
    }

    /// <summary>
    /// Counts how many instances of each prefab the current players need, then asks the resource
    /// manager to pre-spawn that many. For example, two other players sharing the main player's
    /// prefab give that name a count of 3.
    /// </summary>
    void PreSpawn()
    {
        // mainPlayers
        GameManager gameMgr = Singleton<GameManager>.Instance;
        Character currentCharacter = gameMgr.MainPlayer.GetCharacterById(gameMgr.Mission.FightingCharacter);

        string name = GetSafePrefabName(currentCharacter.CharId, currentCharacter.Stage);
        AddPreSpawnPrefab(name);
        name = ActorGather.GetKnifePrefab(gameMgr.KnifeMgr.KnifeId);
        AddPreSpawnPrefab(name);

        // other players
        List<MainSceneMgr.SyncPlayer> playerList = gameMgr.MainSceneMgr.OtherPlayerList;
        for (int i = 0; i < playerList.Count; ++i)
        {
            MainSceneMgr.SyncPlayer syncPlayer = playerList[i];
            CharacterSyncInfo character = syncPlayer.character;
            name = GetSafePrefabName(character.CharacterId, character.StageLevel);
            if (!string.IsNullOrEmpty(name))
            {
                AddPreSpawnPrefab(name);
            }
            name = ActorGather.GetKnifePrefab(syncPlayer.player.KnifeId);
            if (!string.IsNullOrEmpty(name))
            {
                AddPreSpawnPrefab(name);
            }
        }

        ActorResourceManager resMgr = Singleton<ActorResourceManager>.Instance;
        foreach (KeyValuePair<string, int> pair in _preSpawnPrefabDic)
        {
            resMgr.PreSpawn(pair.Key, pair.Value);
        }
        // Cleared so that a later call starts counting from zero.
        _preSpawnPrefabDic.Clear();
    }

    /// <summary>
    /// Ignores empty names; the first occurrence of a name stores 1 and each repeat adds 1.
    /// </summary>
    void AddPreSpawnPrefab(string prefabName)
    {
        if (string.IsNullOrEmpty(prefabName))
        {
            return;
        }

        int num = 0;
        if (_preSpawnPrefabDic.TryGetValue(prefabName, out num))
        {
            _preSpawnPrefabDic[prefabName] = ++num;                     //	先加载好同名预制体
            return;
        }
        _preSpawnPrefabDic.Add(prefabName, 1);
        return;
    }

    void DespawnOtherPlayer()
    {
        for (int i = 0; i < _otherPlayerList.Count; ++i)
        {
            _otherPlayerList[i].Despawn();
        }
        _otherPlayerList.Clear();
    }

    /// <summary>
    /// Respawns only on a stage-up of the character that is currently fighting; other change types
    /// and other characters are ignored.
    /// </summary>
    void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        int fightingCharacterId = Singleton<GameManager>.Instance.Mission.FightingCharacter;
        if (fightingCharacterId != character.Info.CharId)
        {
            return;
        }
        if (type != CharacterChangedType.StageUp)
        {
            return;
        }
        SpawnPlayer();
    }

    /// <summary>
    /// None changes nothing; otherwise the effect is removed when lost, or added at the manager's
    /// current effect stage.
    /// </summary>
    void OnSoulPressEffect(bool isLose, SoulPressChangeType type)
    {
        if (type == SoulPressChangeType.None)
        {
            return;
        }
        if (isLose)
        {
            _mainPlayer.RemoveSoulPressEffect();
        }
        else
        {
            _mainPlayer.AddSoulPressEffect(Singleton<GameManager>.Instance.SoulPressMgr.EffectStage);
        }
    }

    /// <summary>
    /// Removes the current knife and spawns the manager's current KnifeId, the same rebuild as the
    /// two skin handlers below; only this one skips None.
    /// </summary>
    public void OnKnifeEffect(KnifeChangeType type)
    {
        if (type == KnifeChangeType.None)
        {
            return;
        }
        _mainPlayer.RemoveKnife();
        _mainPlayer.SpawanKnife(Singleton<GameManager>.Instance.KnifeMgr.KnifeId);
    }

    public void OnKnifeSkinOver()
    {
        _mainPlayer.RemoveKnife();
        _mainPlayer.SpawanKnife(Singleton<GameManager>.Instance.KnifeMgr.KnifeId);
    }

    public void OnKnifeSkinChage()
    {
        _mainPlayer.RemoveKnife();
        _mainPlayer.SpawanKnife(Singleton<GameManager>.Instance.KnifeMgr.KnifeId);
    }

    /// <summary>
    /// Indexes playerLocation by the player scene type's integer value, so the list needs an entry
    /// for each scene type that can occur.
    /// </summary>
    Vector3 GetPlayerPosition()
    {
        SceneType type = SceneSingleton<MainSceneManager>.Instance.PlayerSceneType;
        int index = (int)type;
        return playerLocation[index];
    }

    void OnFightingCharacterChanged(int charId)
    {
        SpawnPlayer();
    }

    void OnPlayerCommandFinish(PlayerCommandType type)
    {
        if (OnPlayerDoCommandEvent != null)
        {
            OnPlayerDoCommandEvent(type);
        }
    }

    /// <summary>
    /// Moves the player instantly to the scene position's x and z while keeping its current height.
    /// </summary>
    public void PlayerTeleport()
    {
        ActorBasicStateLite player = _mainPlayer.Player;
        if (player != null)
        {
            Vector3 targetPos = GetPlayerPosition();
            targetPos.y = player.transform.position.y;
            player.transform.position = targetPos;
        }
    }

    /// <summary>
    /// Only the target x is passed to the Run command; the location's y and z are not used.
    /// </summary>
    public void PlayerMoveToTarget()
    {
        if (_mainPlayerCommand == null)
        {
            return;
        }
        Vector3 targetPos = GetPlayerPosition();
        _mainPlayerCommand.DoCommand(PlayerCommandType.Run, targetPos.x);
    }

    /// <summary>
    /// Editor aid: blue marks the other-player height at x = 1, and red marks the first player
    /// location's height at x = 0.
    /// </summary>
    void OnDrawGizmosSelected()
    {
        Vector3 v = new Vector3(1, otherPlayerY, 0);
        Gizmos.color = Color.blue;
        Gizmos.DrawSphere(v, 0.1f);

        Vector3 v2 = new Vector3(0, playerLocation[0].y, 0);
        Gizmos.color = Color.red;
        Gizmos.DrawSphere(v2, 0.1f);
    }
}
