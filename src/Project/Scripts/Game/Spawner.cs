/*
 * Spawns a group of enemy actors once per instance at the first level start, from the serialized
 * list or, when that list is empty, from the prepared enemy group. Each successful spawn is kept
 * in ActorList and announced through OnActorSpawnedEvent. The static SpawnActor is shared with
 * PlayerSpawner: it resolves prefab and actor type from id and stage, instantiates through
 * ActorResourceManager, and hands camp, type, facing and AI type to ActorInitializer before
 * returning the actor state.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 敌人出生点：在 SpawnManager 登记(预加载它的角色)，关卡开始时在自身位置生成 SpawnList 中的角色
/// (怪物或武将，按 id 从武将/怪物配置找到资源；SpawnList 为空时为战斗准备中敌方队伍的武将)，作为敌方阵营初始化；每生成一个角色发出 OnActorSpawnedEvent(所属的 SpawnerGroup 据此计数)。
/// </summary>
public class Spawner : MonoBehaviour
{
    /// <summary>
    /// Serializable so the list can be filled in the inspector; Prefab resolves from id and stage
    /// on each read.
    /// </summary>
    [System.Serializable]
    public class Spawn
    {
        public int id;
        public int stage;
        public ActorMiscType miscType;
        public ActorAIType aiType;
        public bool isFacingRight;

        public string Prefab
        {
            get
            {
                ActorType actorType;
                return SpawnManager.GetCharacterPrefab(id, stage, out actorType);
            }
        }
    }

    public List<Spawn> spawnList = new List<Spawn>();

    /// <summary>
    /// Set before spawning, so a repeated level-start event cannot spawn the group twice.
    /// </summary>
    private bool _isSpawned;
    private List<ActorBasicState> _actorList = new List<ActorBasicState>();

    public event Callback<ActorBasicState> OnActorSpawnedEvent;

    public List<Spawn> SpawnList
    {
        get { return spawnList; }
    }

    /// <summary>已生成(关卡已开始)</summary>
    public bool IsSpawned
    {
        get { return _isSpawned; }
    }

    public List<ActorBasicState> ActorList
    {
        get { return _actorList; }
    }

    void Awake()
    {
        Singleton<SpawnManager>.Instance.RegistSpawner(this);
        Singleton<LevelManager>.Instance.LevelStartEvent += OnLevelStart;
    }

    void OnDestroy()
    {
        SpawnManager spawnMgr = Singleton<SpawnManager>.Instance;
        if (spawnMgr != null)
        {
            spawnMgr.UnregistSpawner(this);
        }
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
        }
    }

    private void OnLevelStart()
    {
        if (_isSpawned)
        {
            return;
        }
        _isSpawned = true;
        // An empty list with no enemy fighters spawns nothing but still marks the spawner done.
        List<Spawn> spawns = spawnList.Count > 0 ? spawnList : GetEnemyGroupSpawns();
        for (int i = 0; i < spawns.Count; i++)
        {
            Spawn spawn = spawns[i];
            // Every actor of the group appears at the spawner's own position.
            ActorBasicState actor = SpawnActor(Camp.Enemy, spawn.id, spawn.stage, spawn.miscType, spawn.aiType, spawn.isFacingRight, transform.position);
            // Failed spawns are neither stored nor announced, so anything counting through the
            // event sees only real actors.
            if (actor == null)
            {
                continue;
            }
            _actorList.Add(actor);
            if (OnActorSpawnedEvent != null)
            {
                OnActorSpawnedEvent(actor);
            }
        }
    }

    // 没有配置角色的出生点(玩家对战的关卡)生成战斗准备中敌方队伍的武将(对手的出战武将)
    private static List<Spawn> GetEnemyGroupSpawns()
    {
        List<Spawn> spawns = new List<Spawn>();
        List<FighterMin> fighters = Singleton<GameManager>.Instance.BattlePrepareMgr.EnemyGroup.FighterList;
        for (int i = 0; i < fighters.Count; i++)
        {
            // Generated entries keep the defaults for misc type and AI type, and isFacingRight is
            // false.
            Spawn spawn = new Spawn();
            spawn.id = fighters[i].Id;
            spawn.stage = fighters[i].Stage;
            spawns.Add(spawn);
        }
        return spawns;
    }

    /// <summary>在 position 生成角色 id 并按阵营初始化，资源找不到或生成失败时返回 null</summary>
    public static ActorBasicState SpawnActor(Camp camp, int id, int stage, ActorMiscType miscType, ActorAIType aiType, bool isFacingRight, Vector3 position)
    {
        ActorType actorType;
        string prefab = SpawnManager.GetCharacterPrefab(id, stage, out actorType);
        Transform instance = Singleton<ActorResourceManager>.Instance.SpawnEx(prefab, position);
        if (instance == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to spawn actor {0}!", id));
            }
            return null;
        }
        // aiType is assigned before Init runs, so the initializer has it during setup.
        ActorInitializer initializer = instance.GetComponent<ActorInitializer>();
        initializer.actorAIType = aiType;
        initializer.Init(camp, actorType, id, stage, miscType, isFacingRight);
        // Returns the ActorBasicState on the spawned instance, which callers then hold as the
        // actor.
        return instance.GetComponent<ActorBasicState>();
    }
}
