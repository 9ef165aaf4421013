/*
 * Keeps one ActorResource per base prefab name, created on first request, and routes pooled
 * spawning through ResourceManager, remembering each instance's pool group so it can be returned
 * to the same pool. Every load, prespawn or spawn first cancels any pending unload for that name
 * and clears its unloaded mark. Unload requests only store a deadline on the unscaled clock.
 * Update then, each frame, advances the head of the preload queue and unloads names whose deadline
 * has passed once nothing of theirs is still spawned. A scene load turns the recorded level actors
 * into such timed unloads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// 角色资源管理：每个角色(基础预制体名)一份 ActorResource，负责加载、预生成、从对象池生成与回收角色及其
/// 飞行物、特效实例，以及延迟卸载。
/// 卸载任务：UnloadPrefab 在延迟到期、且该角色没有生成在外的实例时卸载；再次加载或生成时取消。
/// 为关卡预生成的角色(AddUnloadTask)在切换场景后按各自的卸载延迟卸载。
/// 预加载任务(AddPreLoadTask)逐个在后台异步加载。
/// </summary>
public class ActorResourceManager : Singleton<ActorResourceManager>
{
    /// <summary>
    /// A pending unload: time is an absolute Time.unscaledTime deadline, and isUnloadShare is
    /// handed to UnloadResources when it fires.
    /// </summary>
    private class UnloadTask
    {
        public float time;
        public bool isUnloadShare;
    }

    /// <summary>
    /// Where a spawned instance came from; group differs from prefab when a projectile or effect
    /// lives in a character's pool, and Despawn needs both to return it.
    /// </summary>
    private struct SpawnInfo
    {
        public string group;
        public string prefab;
    }

    private ActorAnimatorHash _actorAnimatorHash = new ActorAnimatorHash();
    private Dictionary<string, ActorResource> _actorResourceDict = new Dictionary<string, ActorResource>();
    /// <summary>
    /// Every live instance handed out by Spawn, keyed by its Transform.
    /// </summary>
    private Dictionary<Transform, SpawnInfo> _spawnedDict = new Dictionary<Transform, SpawnInfo>();
    /// <summary>
    /// At most one pending unload per base name; a new UnloadPrefab call replaces the old deadline.
    /// </summary>
    private Dictionary<string, UnloadTask> _unloadTaskDict = new Dictionary<string, UnloadTask>();
    /// <summary>
    /// Names unloaded by UpdateUnloadTask; loading, prespawning or spawning the name removes it
    /// again, and IsActorPrefabUnloaded reads it.
    /// </summary>
    private HashSet<string> _unloadedSet = new HashSet<string>();
    /// <summary>
    /// Actors recorded for the current level, turned into timed unloads on the next scene load.
    /// </summary>
    private List<string> _levelActorList = new List<string>();
    /// <summary>
    /// Handled first in, first out: only the head task is ticked each frame.
    /// </summary>
    private List<ActorLoadTask> _preLoadTaskList = new List<ActorLoadTask>();
    /// <summary>
    /// Reused scratch list so due keys can be gathered without altering _unloadTaskDict while it is
    /// enumerated.
    /// </summary>
    private List<string> _dueList = new List<string>();

    public ActorAnimatorHash ActorAnimatorHash
    {
        get { return _actorAnimatorHash; }
    }

    protected override void Awake()
    {
        base.Awake();
        // Unsubscribed in OnDestroy so a destroyed manager is not called on later scene loads.
        SceneManager.sceneLoaded += OnSceneLoaded;
    }

    protected override void OnDestroy()
    {
        SceneManager.sceneLoaded -= OnSceneLoaded;
        base.OnDestroy();
    }

    void Update()
    {
        UpdatePreLoadTask();
        UpdateUnloadTask();
    }

    #region ActorResource
    /// <summary>预制体名去掉路径后的名字，即角色资源名</summary>
    public string GetBasePrefabName(string prefab)
    {
        if (string.IsNullOrEmpty(prefab))
        {
            return string.Empty;
        }
        // Example: "Actors/Hero_01" gives "Hero_01"; a name without a slash is returned unchanged.
        int index = prefab.LastIndexOf('/');
        return index < 0 ? prefab : prefab.Substring(index + 1);
    }

    public ActorResource GetActorResource(string prefab)
    {
        string basePrefabName = GetBasePrefabName(prefab);
        ActorResource resource;
        // Entries are added on first request and never removed, so this never returns null, and
        // every name ever asked about is also scanned by FindGroup and counted as known by
        // IsActorPrefabUnloaded.
        if (!_actorResourceDict.TryGetValue(basePrefabName, out resource))
        {
            resource = new ActorResource(basePrefabName);
            _actorResourceDict.Add(basePrefabName, resource);
        }
        return resource;
    }

    public List<ActorSharedResource> GetSharedResourceList(string prefab)
    {
        return GetActorResource(prefab).SharedResourceList;
    }

    public ActorAnimations GetActorAnimations(string prefab)
    {
        return GetActorResource(prefab).GetAnimations();
    }
    #endregion

    #region Load 加载
    public void LoadPrefabAsync(string prefab, bool isForceLoad, ResourcePriority priority)
    {
        string basePrefabName = GetBasePrefabName(prefab);
        // Cancelling first keeps an earlier unload deadline from unloading what is being loaded
        // now.
        CancelUnloadPrefab(basePrefabName);
        _unloadedSet.Remove(basePrefabName);
        GetActorResource(basePrefabName).LoadAsync(isForceLoad, true, priority);
    }

    /// <summary>
    /// 角色资源是否加载完成：isNecessaryOnly 时只看必要资源(贴图、动画、共享角色，isGlobalResource 时还有战斗公共资源)。
    /// </summary>
    public bool IsPrefabLoaded(string prefab, bool isIncludePrefabs, bool isPreloadResource, bool isNecessaryOnly, bool isGlobalResource)
    {
        ActorResource resource = GetActorResource(prefab);
        // With isNecessaryOnly the other flags, isIncludePrefabs and isPreloadResource, are
        // ignored.
        if (isNecessaryOnly)
        {
            return resource.IsNecessaryPrefabLoad(isGlobalResource);
        }
        if (isGlobalResource && !resource.IsGloablResourceLoadFinish)
        {
            return false;
        }
        return resource.IsLoaded(isIncludePrefabs, isPreloadResource);
    }

    /// <summary>按角色 id 与阶级在后台预加载角色资源</summary>
    public void AddPreLoadTask(int id, int stage)
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        // The id is looked up as a character first, then as a monster; if neither matches,
        // resourceId stays 0 and the resource lookup below decides.
        int resourceId = 0;
        CharacterConfig characterConfig = configMgr.Character.FindConfigById(id);
        if (characterConfig != null)
        {
            resourceId = characterConfig.ResourceId;
        }
        else
        {
            MonsterConfig monsterConfig = configMgr.MonsterConfig.GetConfigById(id);
            if (monsterConfig != null)
            {
                resourceId = monsterConfig.ResourceId;
            }
        }
        CharacterResourceConfig.CharacterResource resource = CharacterResourceConfig.GetResource(resourceId, stage);
        if (resource == null || string.IsNullOrEmpty(resource.prefab))
        {
            return;
        }
        string prefab = GetBasePrefabName(resource.prefab);
        // Only tasks still queued are checked, so a prefab whose task already finished can be
        // queued again.
        for (int i = 0; i < _preLoadTaskList.Count; ++i)
        {
            if (_preLoadTaskList[i].Prefab == prefab)
            {
                return;
            }
        }
        _preLoadTaskList.Add(new ActorLoadTask(prefab, true, false, ResourcePriority.Low));
    }

    private void UpdatePreLoadTask()
    {
        if (_preLoadTaskList.Count == 0)
        {
            return;
        }
        // Later tasks wait until the head reports IsFinished, so preloads run one after another,
        // at most one tick per frame.
        ActorLoadTask task = _preLoadTaskList[0];
        task.Tick();
        if (task.IsFinished)
        {
            _preLoadTaskList.RemoveAt(0);
        }
    }
    #endregion

    #region PreSpawn 预生成
    public void PreSpawn(string prefab, int count, bool forcePreSpawn = false, bool forcePreload = false)
    {
        string basePrefabName = GetBasePrefabName(prefab);
        CancelUnloadPrefab(basePrefabName);
        _unloadedSet.Remove(basePrefabName);
        GetActorResource(basePrefabName).PreSpawn(count, forcePreSpawn, forcePreload);
    }

    public void PreSpawnSync(string prefab, int count, bool forcePreSpawn = false, bool forcePreload = false)
    {
        string basePrefabName = GetBasePrefabName(prefab);
        CancelUnloadPrefab(basePrefabName);
        _unloadedSet.Remove(basePrefabName);
        GetActorResource(basePrefabName).PreSpawnSync(count, forcePreSpawn, forcePreload);
    }

    /// <summary>预制体(角色、飞行物或特效)是否已在某个角色的对象池中</summary>
    public bool IsPrespawned(string prefabName)
    {
        return FindGroup(GetBasePrefabName(prefabName)) != null;
    }

    /// <summary>
    /// Tries the prefab's own pool first, then each known character's pool, and returns the first
    /// group that holds it in the dictionary's enumeration order; for example an effect prespawned
    /// in "Hero_01"'s pool resolves to "Hero_01".
    /// </summary>
    private string FindGroup(string prefabName)
    {
        var resourceMgr = Singleton<ResourceManager>.Instance;
        if (resourceMgr.IsPreSpawned(prefabName, prefabName))
        {
            return prefabName;
        }
        foreach (string group in _actorResourceDict.Keys)
        {
            if (resourceMgr.IsPreSpawned(group, prefabName))
            {
                return group;
            }
        }
        return null;
    }
    #endregion

    #region Spawn 生成回收
    /// <summary>从对象池生成实例；isForceLoad 时预制体没加载就同步加载，否则返回 null</summary>
    public Transform Spawn(string name, Vector3 position, bool isForceLoad)
    {
        return Spawn(name, position, Quaternion.identity, null, isForceLoad);
    }

    public Transform Spawn(string name, Vector3 position, Quaternion rotation, Transform parent, bool isForceLoad)
    {
        string prefab = GetBasePrefabName(name);
        if (string.IsNullOrEmpty(prefab))
        {
            return null;
        }
        var resourceMgr = Singleton<ResourceManager>.Instance;
        string group = FindGroup(prefab);
        if (group == null)
        {
            // With no pool holding it, the spawn goes ahead only when forced or when
            // ResourceManager lists the prefab as finished; the prefab then becomes its own group.
            if (!isForceLoad && !resourceMgr.IsInFinishedList(prefab))
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Spawn {0} failed, prefab not loaded!", prefab));
                }
                return null;
            }
            group = prefab;
        }

        // An instance is about to be out, so a pending unload of its group must not fire.
        CancelUnloadPrefab(group);
        _unloadedSet.Remove(group);
        Transform instance = resourceMgr.Spawn(group, prefab, position, rotation, parent);
        if (instance == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to spawn {0}!", prefab));
            }
            return null;
        }
        // Recorded so Despawn can return it to this exact group and prefab.
        _spawnedDict[instance] = new SpawnInfo { group = group, prefab = prefab };
        return instance;
    }

    public void Despawn(Transform instance)
    {
        if (instance == null)
        {
            return;
        }
        SpawnInfo info;
        // Objects not handed out by Spawn cannot be pooled, so they are destroyed instead.
        if (!_spawnedDict.TryGetValue(instance, out info))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("{0} is not spawned by ActorResourceManager, destroy it.", instance.name));
            }
            Destroy(instance.gameObject);
            return;
        }
        _spawnedDict.Remove(instance);
        Singleton<ResourceManager>.Instance.Despawn(info.group, info.prefab, instance);
    }

    /// <summary>生成主场景等处的角色(预制体没加载时同步加载)</summary>
    public Transform SpawnEx(string name, Vector3 position)
    {
        return Spawn(name, position, Quaternion.identity, null, true);
    }

    /// <summary>回收实例；该角色没有生成在外的实例时，unloadDelay 秒后卸载其资源</summary>
    public void DespawnEx(Transform instance, float unloadDelay)
    {
        if (instance == null)
        {
            return;
        }
        SpawnInfo info;
        // Read before Despawn, which removes the record.
        bool isSpawned = _spawnedDict.TryGetValue(instance, out info);
        Despawn(instance);
        // Counts only the group's own prefab, so spawned effects do not delay this; example: delay
        // 10 at unscaled time 100 makes the deadline 110.
        if (isSpawned && Singleton<ResourceManager>.Instance.GetSpawnedCount(info.group, info.group) == 0)
        {
            UnloadPrefab(info.group, unloadDelay, true);
        }
    }

    public void DespawnFxInstance(string prefab)
    {
        GetActorResource(prefab).DespawnFxInstance();
        // Passing false keeps records of the character instances themselves, whose prefab equals
        // the group.
        RemoveSpawnedInfo(GetBasePrefabName(prefab), false);
    }

    public void DespawnAllInstance(string prefab)
    {
        GetActorResource(prefab).DespawnAllInstance();
        RemoveSpawnedInfo(GetBasePrefabName(prefab), true);
    }

    // 对象池整组回收后，去掉记录中已不在外的实例
    private void RemoveSpawnedInfo(string group, bool isIncludeActor)
    {
        List<Transform> removeList = new List<Transform>();
        foreach (KeyValuePair<Transform, SpawnInfo> pair in _spawnedDict)
        {
            // Skips other groups and, unless isIncludeActor, the character's own instances.
            if (pair.Value.group != group || (!isIncludeActor && pair.Value.prefab == group))
            {
                continue;
            }
            // A record is dropped only if its Transform is destroyed or its object is inactive;
            // instances still active stay recorded.
            if (pair.Key == null || !pair.Key.gameObject.activeSelf)
            {
                removeList.Add(pair.Key);
            }
        }
        for (int i = 0; i < removeList.Count; ++i)
        {
            _spawnedDict.Remove(removeList[i]);
        }
    }
    #endregion

    #region Unload 卸载
    public void UnloadPrefab(string prefab, float delay, bool isUnloadShare)
    {
        string basePrefabName = GetBasePrefabName(prefab);
        if (string.IsNullOrEmpty(basePrefabName))
        {
            return;
        }
        // The unscaled clock keeps pauses or slow motion from stretching the delay; calling again
        // replaces the previous deadline and share flag.
        _unloadTaskDict[basePrefabName] = new UnloadTask
        {
            time = Time.unscaledTime + delay,
            isUnloadShare = isUnloadShare,
        };
    }

    public void CancelUnloadPrefab(string prefab)
    {
        _unloadTaskDict.Remove(GetBasePrefabName(prefab));
    }

    public bool IsActorPrefabUnloaded(string prefab)
    {
        string basePrefabName = GetBasePrefabName(prefab);
        // A pending unload still counts as loaded; otherwise a name is unloaded if it was unloaded
        // here or was never requested at all.
        if (_unloadTaskDict.ContainsKey(basePrefabName))
        {
            return false;
        }
        return _unloadedSet.Contains(basePrefabName) || !_actorResourceDict.ContainsKey(basePrefabName);
    }

    /// <summary>记下为当前关卡预生成的角色，切换场景后卸载</summary>
    public void AddUnloadTask(string basePrefabName)
    {
        if (!_levelActorList.Contains(basePrefabName))
        {
            _levelActorList.Add(basePrefabName);
        }
    }

    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        // Each recorded actor gets its own UnloadDelay, and the list is cleared so the next level
        // starts empty.
        for (int i = 0; i < _levelActorList.Count; ++i)
        {
            string prefab = _levelActorList[i];
            UnloadPrefab(prefab, GetActorResource(prefab).UnloadDelay, true);
        }
        _levelActorList.Clear();
    }

    private void UpdateUnloadTask()
    {
        if (_unloadTaskDict.Count == 0)
        {
            return;
        }
        // Due keys are collected first because the dictionary is changed in the second loop.
        float now = Time.unscaledTime;
        _dueList.Clear();
        foreach (KeyValuePair<string, UnloadTask> pair in _unloadTaskDict)
        {
            if (pair.Value.time <= now)
            {
                _dueList.Add(pair.Key);
            }
        }

        var resourceMgr = Singleton<ResourceManager>.Instance;
        for (int i = 0; i < _dueList.Count; ++i)
        {
            string prefab = _dueList[i];
            ActorResource resource = GetActorResource(prefab);
            // 还有实例在外时等它们回收
            if (resourceMgr.GetSpawnedCount(prefab, prefab) > 0 || !resource.IsAllDespawned() || !resource.IsSafeDespawned())
            {
                // The task stays in the dictionary with its passed deadline, so it is retried
                // every frame and fires on the first frame all three checks pass.
                continue;
            }
            // Read before removal so its isUnloadShare flag reaches UnloadResources.
            UnloadTask task = _unloadTaskDict[prefab];
            _unloadTaskDict.Remove(prefab);
            resource.UnloadResources(string.Empty, true, task.isUnloadShare);
            // Marked so IsActorPrefabUnloaded reports true until the name is loaded or spawned
            // again.
            _unloadedSet.Add(prefab);
            if (Global.LOG)
            {
                Debug.Log(string.Format("Unload actor {0}, {1}.", prefab, now));
            }
        }
    }
    #endregion
}
