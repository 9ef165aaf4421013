/*
 * Collects the scene's player spawners, enemy spawners and spawner groups as they register, and
 * once a battle level has loaded it preloads every prefab they will need while counting the
 * enemies and bosses listed in the spawners. Preloading is deferred through the timer manager and
 * then runs one of two near-identical passes that differ only in calling
 * ActorResourceManager.PreSpawn or PreSpawnSync. Both passes build _preSpawnList from the
 * registered spawners, issue one preload per distinct prefab, and then add fixed battle,
 * assist-skill and buff resources. Spawner groups are only relayed: their cleared event is
 * re-raised as this manager's SpawnerGroupClearedEvent with the group id.
 */
using UnityEngine;
using System.Collections.Generic;

public class SpawnManager : Singleton<SpawnManager>
{
    /// <summary>
    /// Number of Spawn entries across all registered spawners, recomputed from zero on each preload
    /// pass; spawners registered after that pass runs are not counted.
    /// </summary>
    private int _totalEnermyCount;

    public int TotalEnermyCount
    {
        get { return _totalEnermyCount; }
    }

    /// <summary>
    /// Subset of those entries whose misc type is Boss, BossDisableHpBar or FinalBoss.
    /// </summary>
    private int _totalBossCount;

    public int TotalBossCount
    {
        get { return _totalBossCount; }
    }

    /// <summary>
    /// Player spawners contribute forced preloads, and a prefab shared by several of them is
    /// preloaded once per spawner.
    /// </summary>
    private List<PlayerSpawner> _playerSpawnerList = new List<PlayerSpawner>();

    /// <summary>
    /// Enemy spawners, whose SpawnList entries feed both the counters and the preload list.
    /// </summary>
    private List<Spawner> _spawnerList = new List<Spawner>();

    /// <summary>
    /// Groups are kept so they can be unregistered; the manager only forwards their cleared event.
    /// </summary>
    private List<SpawnerGroup> _spawnerGroupList = new List<SpawnerGroup>();

    #region Pre spawn

    /// <summary>
    /// One pending preload: the prefab name, a multiplier on its configured preloadCount, and
    /// whether to preload even when the memory flag alone would not ask for it.
    /// </summary>
    public struct SpawnTask
    {
        public string prefab;
        public int times;
        public bool isForcePreload;
    }

    /// <summary>
    /// Scratch list filled and emptied within a single preload pass.
    /// </summary>
    private List<SpawnTask> _preSpawnList = new List<SpawnTask>();

    #endregion

    protected override void Awake()
    {
        base.Awake();
        var mgr = Singleton<LevelManager>.Instance;
        mgr.LevelLoadedEvent += OnLevelLoaded;
    }

    protected override void OnDestroy()
    {
        var mgr = Singleton<LevelManager>.Instance;
        if (mgr != null)
        {
            mgr.LevelLoadedEvent -= OnLevelLoaded;
        }
        base.OnDestroy();
    }

    /// <summary>
    /// Linear search by prefab name that returns the first matching index or -1, which keeps
    /// _preSpawnList free of duplicate prefabs.
    /// </summary>
    private int FindPreSpawnTask(string prefab)
    {
        for (int i = 0, length = _preSpawnList.Count; i < length; ++i)
        {
            if (_preSpawnList[i].prefab == prefab)
            {
                return i;
            }
        }

        return -1;
    }

    // Level loaded event callback.
    private void OnLevelLoaded()
    {
        // Non-battle levels skip preloading and leave the counters at their previous values.
        if (!Singleton<LevelManager>.Instance.IsBattleLevel)
        {
            return;
        }

        // ActorPreSpawn is handed to the timer manager with zero delay in unscaled time instead of
        // being run inside the level-loaded callback.
        Singleton<TimerEventMgr>.Instance.Add(0f, ActorPreSpawn, TimeType.Unscaled);
    }

    private void ActorPreSpawn()
    {
        // Asset bundles present with the OPEN_ASYNC_LOAD flag set select the PreSpawnSync pass;
        // any other combination uses PreSpawn.
        if (Singleton<AssetBundleManager>.Instance.HasAssetBunde && Global.OPEN_ASYNC_LOAD)
        {
            PreSpawnSync();
        }
        else 
        {
            PreSpawn();
        }
    }

    private void PreSpawn()
    {
        // Counters restart at zero so a second battle level does not add to the first one's
        // totals.
        _totalEnermyCount = 0;
        _totalBossCount = 0;

        PrefabConfig prefabConfig = Singleton<PrefabConfig>.Instance;

        for (int i = 0; i < _playerSpawnerList.Count; ++i)
        {
            var spawn = _playerSpawnerList[i];
            var prefab = spawn.Prefab;
            // A player spawner with no prefab set contributes nothing.
            if (string.IsNullOrEmpty(prefab))
            {
                continue;
            }

            // Find if already exist.
            int taskIndex = FindPreSpawnTask(prefab);
            if (taskIndex == -1)
            {
                _preSpawnList.Add(new SpawnTask { prefab = prefab, times = 1, isForcePreload = true});
            }
            else // Existed, should increase times.
            {
                // SpawnTask is a struct, so the list indexer yields a copy that must be changed
                // and written back; incrementing through the indexer directly would not compile.
                var temp = _preSpawnList[taskIndex];
                ++temp.times;
                _preSpawnList[taskIndex] = temp;
            }
        }

        for (int i = 0; i < _spawnerList.Count; ++i)
        {
            var spawner = _spawnerList[i];
            List<Spawner.Spawn> spawnList = spawner.SpawnList;
            for (int j = 0; j < spawnList.Count; ++j)
            {
                Spawner.Spawn item = spawnList[j];
                // Every entry counts, so the same enemy prefab listed in three spawns adds 3 to
                // the total.
                ++_totalEnermyCount;
                var miscType = item.miscType;
                if (miscType == ActorMiscType.Boss || miscType == ActorMiscType.BossDisableHpBar || miscType == ActorMiscType.FinalBoss)
                {
                    ++_totalBossCount;
                }

                var prefab = item.Prefab;
                var taskIndex = FindPreSpawnTask(prefab);
                // Enemy prefabs keep times at 1, so a monster listed in five spawns with
                // preloadCount 2 preloads 2 instances, while a prefab shared by two player
                // spawners with preloadCount 3 preloads 6.
                if (taskIndex == -1)
                {
                    _preSpawnList.Add(new SpawnTask { prefab = prefab, times = 1, isForcePreload = false });
                }
                // We don't need to increase times for Monster/Boss.
            }
        }

        var ardMgr = Singleton<ActorResourceManager>.Instance;
        // True when the memory manager's EnableOptimize is off; it is OR'ed with each task's
        // isForcePreload as the last PreSpawn argument.
        bool isOpenMemOptimize = !Singleton<MemoryManager>.Instance.EnableOptimize;
        for (int i = 0; i < _preSpawnList.Count; ++i)
        {
            var task = _preSpawnList[i];
            var prefab = task.prefab;
            // Final instance count is the prefab's configured preloadCount times the task
            // multiplier.
            var count = prefabConfig.GetConfig(prefab).preloadCount * task.times;
            ardMgr.PreSpawn(prefab, count, true, isOpenMemOptimize || task.isForcePreload);
        }

        // Emptying here keeps FindPreSpawnTask from matching tasks left over from an earlier
        // level.
        _preSpawnList.Clear();

        // We preload "Battle" and "BattleExtra" prefabs manually , because sometimes there is no monster on screen, but the battle damage effect  
        // may still be used(eg: poison, bleeding), then there is still may asynchronous loading of resources during the battle.
        ardMgr.PreSpawn("Battle", 1, true, true);
        ardMgr.PreSpawn("BattleExtra", 1, true, true);

        var gm = Singleton<GameManager>.Instance;
        var sysConfig = SystemGlobalConfigs.GetSystemGlobalConfig(gm.BattlePrepareMgr.SystemType);
        // Assist-skill effects are preloaded only when the current system type's config sets
        // AssistSkill to 1.
        if (sysConfig.AssistSkill == 1)
        {
            string assist_skill_prefab = string.Empty;
            var skills = gm.Assist.AssistSkills;
            for (int i = 0; i < skills.Count; ++i)
            {
                int skill_id = skills[i].id;
                SkillPrefabConfig skillEffectConfig = Singleton<SkillPrefabConfig>.Instance;
                SkillPrefabConfig.PrefabConfig config = skillEffectConfig.GetPrefabConfig(skill_id);

                if (config == null)
                {
                    continue;
                }
                // Both loops exit after their first pass, so only the first prefab of the first
                // prefab group is taken for each skill.
                foreach (SkillPrefabConfig.PrefabGroup item in config.prefabGroupList)
                {
                    foreach (string prefab in item.prefabList)
                    {
                        assist_skill_prefab = prefab;
                        break;
                    }
                    break;
                }
                ardMgr.PreSpawn(assist_skill_prefab, 1, true, isOpenMemOptimize);
            }
        }

        // The Buff prefab is always requested once, subject to the memory flag.
        ardMgr.PreSpawn("Buff", 1, true, isOpenMemOptimize);
    }
    
    /// <summary>
    /// Same steps as PreSpawn, but every preload goes through ActorResourceManager.PreSpawnSync.
    /// </summary>
    private void PreSpawnSync()
    {
        _totalEnermyCount = 0;
        _totalBossCount = 0;

        var prefabConfig = Singleton<PrefabConfig>.Instance;

        for (int i = 0; i < _playerSpawnerList.Count; ++i)
        {
            var spawn = _playerSpawnerList[i];
            var prefab = spawn.Prefab;
            if (string.IsNullOrEmpty(prefab))
            {
                continue;
            }

            // Find if already exist.
            var taskIndex = FindPreSpawnTask(prefab);
            if (taskIndex == -1)
            {
                _preSpawnList.Add(new SpawnTask { prefab = prefab, times = 1, isForcePreload = true });
            }
            else // Existed, should increase times.
            {
                var temp = _preSpawnList[taskIndex];
                ++temp.times;
                _preSpawnList[taskIndex] = temp;
            }
        }

        for (int i = 0; i < _spawnerList.Count; ++i)
        {
            var spawner = _spawnerList[i];
            var spawnList = spawner.SpawnList;
            for (int j = 0; j < spawnList.Count; ++j)
            {
                var item = spawnList[j];
                ++_totalEnermyCount;
                var miscType = item.miscType;
                if (miscType == ActorMiscType.Boss || miscType == ActorMiscType.BossDisableHpBar || miscType == ActorMiscType.FinalBoss)
                {
                    ++_totalBossCount;
                }

                var prefab = item.Prefab;
                var taskIndex = FindPreSpawnTask(prefab);
                if (taskIndex == -1)
                {
                    _preSpawnList.Add(new SpawnTask { prefab = prefab, times = 1, isForcePreload = false });
                }
                // We don't need to increase times for Monster/Boss.
            }
        }

        var ardMgr = Singleton<ActorResourceManager>.Instance;
        bool isOpenMemOptimize = !Singleton<MemoryManager>.Instance.EnableOptimize;
        for (int i = 0; i < _preSpawnList.Count; ++i)
        {
            var task = _preSpawnList[i];
            var prefab = task.prefab;
            var count = prefabConfig.GetConfig(prefab).preloadCount * task.times;
            ardMgr.PreSpawnSync(prefab, count, true, isOpenMemOptimize || task.isForcePreload);
        }

        _preSpawnList.Clear();

        // We preload "Battle" and "BattleExtra" prefabs manually , because sometimes there is no monster on screen, but the battle damage effect  
        // may still be used(eg: poison, bleeding), then there is still may asynchronous loading of resources during the battle.
        ardMgr.PreSpawnSync("Battle", 1, true, true);
        ardMgr.PreSpawnSync("BattleExtra", 1, true, true);

        var gm = Singleton<GameManager>.Instance;
        var sysConfig = SystemGlobalConfigs.GetSystemGlobalConfig(gm.BattlePrepareMgr.SystemType);
        if (sysConfig.AssistSkill == 1)
        {
            string assist_skill_prefab = string.Empty;
            var skills = gm.Assist.AssistSkills;
            for (int i = 0; i < skills.Count; ++i)
            {
                int skill_id = skills[i].id;
                SkillPrefabConfig skillEffectConfig = Singleton<SkillPrefabConfig>.Instance;
                SkillPrefabConfig.PrefabConfig config = skillEffectConfig.GetPrefabConfig(skill_id);

                if (config == null)
                {
                    continue;
                }
                foreach (SkillPrefabConfig.PrefabGroup item in config.prefabGroupList)
                {
                    foreach (string prefab in item.prefabList)
                    {
                        assist_skill_prefab = prefab;
                        break;
                    }
                    break;
                }
                ardMgr.PreSpawnSync(assist_skill_prefab, 1, true, isOpenMemOptimize);
            }
        }

        ardMgr.PreSpawnSync("Buff", 1, true, isOpenMemOptimize);
    }

    #region Spawner related.

    /// <summary>
    /// Duplicates are not checked, so registering a spawner twice counts its spawns twice in the
    /// next preload pass.
    /// </summary>
    public void RegistSpawner(Spawner spawner)
    {
        _spawnerList.Add(spawner);
    }

    public void UnregistSpawner(Spawner spawner)
    {
        _spawnerList.Remove(spawner);
    }

    public List<Spawner> SpawnerList
    {
        get { return _spawnerList; }
    }

    #endregion

    #region Player spawner related.

    public void RegistPlayerSpawner(PlayerSpawner spawner)
    {
        _playerSpawnerList.Add(spawner);
    }

    /// <summary>
    /// Returns the earliest registered player spawner, or null when none is registered.
    /// </summary>
    public PlayerSpawner GetPlayerSpawner()
    {
        if (_playerSpawnerList.Count > 0)
            return _playerSpawnerList[0];

        return null;
    }

    public void UnregistPlayerSpawner(PlayerSpawner spawner)
    {
        _playerSpawnerList.Remove(spawner);
    }
    #endregion

    #region SpawnerGroup related.

    /// <summary>
    /// Subscribing before adding means every listed group is already wired to
    /// OnSpawnerGroupCleared; a group registered twice would forward each clear twice.
    /// </summary>
    public void RegistSpawnerGroup(SpawnerGroup spawnerGroup)
    {
        spawnerGroup.SpawnerGroupClearedEvent += OnSpawnerGroupCleared;
        _spawnerGroupList.Add(spawnerGroup);
    }

    public void UnregistSpawnerGroup(SpawnerGroup spawnerGroup)
    {
        spawnerGroup.SpawnerGroupClearedEvent -= OnSpawnerGroupCleared;
        _spawnerGroupList.Remove(spawnerGroup);
    }

    public event Callback<int> SpawnerGroupClearedEvent;

    private void OnSpawnerGroupCleared(int groupId)
    {
        // With no subscribers the event field is null, so the check avoids a
        // NullReferenceException.
        if (SpawnerGroupClearedEvent != null)
        {
            SpawnerGroupClearedEvent(groupId);
        }
    }

    #endregion

    #region Utilities.

    /// <summary>
    /// Resolves an id to a prefab via GetResourceId and the per-stage resource config, returning an
    /// empty string when no config exists for that resource and stage.
    /// </summary>
    public static string GetCharacterPrefab(int charId, int stage, out ActorType actorType)
    {
        int resourceId = GetResourceId(charId, out actorType);
        var config = CharacterResourceConfig.GetResource(resourceId, stage);
        if (config == null)
        {
            return string.Empty;
        }
        return config.prefab;
    }

    /// <summary>
    /// Character config takes priority; an id found in neither the character nor the monster table
    /// reports Monster with resource id 0.
    /// </summary>
    private static int GetResourceId(int charId, out ActorType actorType)
    {
        ConfigManager config = Singleton<ConfigManager>.Instance;
        int resourceId = 0;

        CharacterConfig character = config.Character.FindConfigById(charId);
        if (character != null)
        {
            // The out parameter is assigned on both branches, as C# requires before return.
            actorType = ActorType.Character;
            resourceId = character.ResourceId;
        }
        else
        {
            actorType = ActorType.Monster;
            MonsterConfig monsterConfig = config.MonsterConfig.GetConfigById(charId);
            if (monsterConfig != null)
            {
                resourceId = monsterConfig.ResourceId;
            }
            else
            {
                if (Global.DEBUG)
                    Debug.LogWarning(string.Format("Character id {0} is invalid!", charId));
            }
        }

        return resourceId;
    }

    #endregion
}
