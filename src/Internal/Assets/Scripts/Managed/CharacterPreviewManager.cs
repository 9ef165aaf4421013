/*
 * Drives an in-scene character preview: callers preload a character and optionally a skill, poll
 * IsPrepared, spawn the actor and have it cast a skill, then close the preview. Actor prefabs are
 * loaded and released through a queue of ActorLoadTask objects, which Tick advances every 0.1
 * seconds of unscaled time. The shared "Buff" effect prefab skips that queue and goes straight
 * through ActorResourceManager. Two sets of ids are kept: _characterId, _stage and _soulPressStage
 * describe what was preloaded, and the _cur copies describe the actor actually spawned, so the
 * preview entry points refuse to run when a different character is spawned. Unloads can be
 * delayed, and a later load of the same prefab cancels a still-queued unload in LoadCharacter.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class CharacterPreviewManager : SceneSingleton<CharacterPreviewManager>
{
    public enum PreviewKnifeType
    {
        Knife,
        None
    }
        
    /// <summary>
    /// Chooses the spawn point: skill previews use the per-skill left or middle point, and soul
    /// press uses its own point. It also decides whether soulPressCollider is shown.
    /// </summary>
    public enum PreviewType
    {
        CharacterSkill,
        SoulPress,
    }

    private const float DEFAULT_UNLOAD_DELAY = 1f;
    private const float CLOSE_UNLOAD_DELAY = 1f;
    /// <summary>
    /// Size of the window Tick works through per pass, counted in unfinished tasks.
    /// </summary>
    private const int MAX_ACTOR_LOADING_COUNT = 2;

    public Transform middleSpawnPosition;
    public Transform leftSpawnPosition;
    public Transform soulPressSpawnPosition;
    public Transform soulPressCollider;
    public Transform lingluoPiaoDaiPosition;
    public Transform lingluoGuanPanPosition;
    public Transform lingluoPlayerPostion;
    public event Callback SkillFinishedEvent;

    /// <summary>
    /// Prefab name of the preloaded character; empty means none, and UnloadCharacterImpl reads it
    /// to know what to queue for release.
    /// </summary>
    private string   _characterPrefab = string.Empty;
    /// <summary>
    /// Preloaded character id and stage; 0 means nothing is preloaded. The _cur fields below hold
    /// the values of the actor actually spawned.
    /// </summary>
    private int      _characterId;
    private int      _stage;
    private int      _soulPressStage;
    /// <summary>
    /// Pairs PreloadBuffFx with UnloadBuffFx, so "Buff" is requested and released at most once per
    /// cycle.
    /// </summary>
    private bool      _isPeloadBuffFx = false;
    private int      _skillId;
    private string   _skillPrefab = string.Empty;
    private int      _curCharacterId;
    private int      _curStage;
    private int      _curSoulPressStage;
    private Transform _actorTransform;
    private ActorAttackState _actorAttack;
    private ActorController   _actorController;
    /// <summary>
    /// Pending two-frame delayed cast started by Preview, kept so a newer Preview can stop it
    /// before starting another.
    /// </summary>
    private Coroutine         _castSkillCoroutine;
    private PreviewType      _curPreviewType;

    /// <summary>
    /// Skills the spawned actor was initialized with. SpawnCharacter checks it to decide whether
    /// the current actor can cast the requested skill or must be respawned.
    /// </summary>
    private List<Skill> _skillList = new List<Skill>();
    /// <summary>
    /// Queue of pending prefab loads (IsLoad true) and unloads (IsLoad false). Order matters
    /// because Tick works only on the front of the list.
    /// </summary>
    private List<ActorLoadTask> _loadTaskList = new List<ActorLoadTask>();

    public int CurCharacter { get{ return _characterId; } }
    public int CurStage { get{ return _stage; } }
    public string CurCharacterPrefab { get { return _characterPrefab; } }
    /// <summary>
    /// If any required spawn anchor is unbound, this returns before subscribing to level loading
    /// and before registering Tick, so no queued task would ever be advanced.
    /// </summary>
    protected override void Awake()
    {
        base.Awake();

        if (middleSpawnPosition == null ||
            leftSpawnPosition == null ||
            soulPressSpawnPosition == null || 
            soulPressCollider == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("CharacterPreviewManager bind error");
            }
            return;
        }

        LevelManager levelMgr = LevelManager.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelUnload;

        // Tick is registered to repeat every 0.1 seconds on unscaled time, so the time scale does
        // not slow queue processing.
        TimerEventMgr.Instance.Add(0f, Tick, 0, 0.1f, TimeType.Unscaled);
    }
    protected override void OnDestroy()
    {
        LevelManager levelMgr = LevelManager.Instance;
        // Guards against LevelManager.Instance being null during teardown.
        if (levelMgr != null)
        {
            levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Advances tasks from the head of the queue. The limit counts unfinished tasks: a finished
    /// task is removed, and the next task slides into the same index and is ticked in the same
    /// pass. Example: with tasks A, B, C, D where A finishes, A is removed, B and C are ticked and
    /// stay, and D waits.
    /// </summary>
    private void Tick()
    {
        if (_loadTaskList.Count == 0)
        {
            return;
        }

        int taskCount = Mathf.Min(MAX_ACTOR_LOADING_COUNT, _loadTaskList.Count);
        for (int i = 0; i < taskCount; )
        {
            // Removals can shrink the list below taskCount; this stops before indexing past the
            // end.
            if (i == _loadTaskList.Count)
            {
                break;
            }

            ActorLoadTask loadTask = _loadTaskList[i];
            loadTask.Tick();
            if (loadTask.IsFinished)
            {
                _loadTaskList.RemoveAt(i);
            }
            else
            {
                ++i;
            }
        }
    }

    private void CancelLoadActorTask(string prefab)
    {
        int index = GetLoadActorTaskIndex(prefab, false);
        if (index == -1)
        {
            return;
        }

        CancelLoadActorTask(index);
    }
    /// <summary>
    /// Cancels and removes the task at index. Callers must pass an index from GetLoadActorTaskIndex
    /// without changing the list in between.
    /// </summary>
    private void CancelLoadActorTask(int index)
    {
        ActorLoadTask task = _loadTaskList[index];
        task.Cancel();

        if (Global.LOG)
        {
            Debug.Log(string.Format("Cancel load task: {0}, {1}.", task.Prefab, Time.unscaledTime));
        }

        _loadTaskList.RemoveAt(index);
    }
    /// <summary>
    /// Drops a queued unload of prefab so a delayed release does not stay queued next to a new load
    /// of the same prefab. Does nothing when no unload task for it exists.
    /// </summary>
    private void CancelUnloadActorTask(string prefab)
    {
        int index = GetLoadActorTaskIndex(prefab, false);
        if (index == -1)
        {
            return;
        }

        ActorLoadTask task = _loadTaskList[index];
        task.Cancel();

        if (Global.LOG)
        {
            Debug.Log(string.Format("Cancel unload task: {0}, {1}.", task.Prefab, Time.unscaledTime));
        }

        _loadTaskList.RemoveAt(index);
    }

    /// <summary>
    /// Flushes the queue after the preloaded character changes. Load tasks that have not started
    /// are dropped, and every remaining unload is restarted with zero delay.
    /// </summary>
    private void UpdateLoadActorTaskList()
    {
        ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;

        for (int i = 0; i < _loadTaskList.Count; )
        {
            ActorLoadTask loadTask = _loadTaskList[i];

            if (!loadTask.IsRunning)
            {
                // Idle load tasks are removed, including any still queued for the previous
                // character or a skill.
                if (loadTask.IsLoad)
                {
                    if (Global.LOG)
                    {
                        Debug.Log(string.Format("Cancel loading task: {0}, isLoad {1}, {2}.", loadTask.Prefab, loadTask.IsLoad, Time.unscaledTime));
                    }

                    _loadTaskList.RemoveAt(i);
                    continue;
                }
                else
                {
                    // An idle unload has nothing to release when its prefab is neither being
                    // loaded by a running task nor already loaded, so it is removed.
                    int loadTaskIndex = GetLoadActorTaskIndex(loadTask.Prefab, true);
                    if (loadTaskIndex == -1 ||
                        !_loadTaskList[loadTaskIndex].IsRunning)
                    {
                        if (!actorResourceMgr.IsPrefabLoaded(loadTask.Prefab, true, false, false, false))
                        {
                            if (Global.LOG)
                            {
                                Debug.Log(string.Format("Cancel loading task: {0}, isLoad {1}, {2}.", loadTask.Prefab, loadTask.IsLoad, Time.unscaledTime));
                            }

                            _loadTaskList.RemoveAt(i);
                            continue;
                        }
                    }

                    if (Global.LOG)
                    {
                        Debug.Log(string.Format("Clear unload task {0} delay time, {1}.", loadTask.Prefab, Time.unscaledTime));
                    }

                    // Reinitialized with zero delay, so the release no longer waits out the delay
                    // it was queued with.
                    loadTask.Init(loadTask.Prefab, false, true, ResourcePriority.Normal, 0f);
                }
            }
            else
            {
                // A running unload is cancelled and restarted with zero delay for the same reason;
                // running loads are left untouched.
                if (!loadTask.IsLoad)
                {
                    if (Global.LOG)
                    {
                        Debug.Log(string.Format("Clear unload task {0} delay time, {1}.", loadTask.Prefab, Time.unscaledTime));
                    }

                    loadTask.Cancel();
                    loadTask.Init(loadTask.Prefab, false, true, ResourcePriority.Normal, 0f);
                }
            }

            ++i;
        }
    }

    /// <summary>
    /// Queues a release only when no unload for the same prefab is pending, so a second call keeps
    /// the first call's delay. Example: unloading with delay 1 and then 0.1 for the same prefab
    /// leaves the 1 second task in place.
    /// </summary>
    private void AddUnloadActorTask(string prefab, float delay)
    {
        int index = GetLoadActorTaskIndex(prefab, false);
        if (index == -1)
        {
            if (Global.LOG)
            {
                Debug.Log(string.Format("Add unload actor task: {0}, {1}, {2}.", prefab, delay, Time.unscaledTime));
            }

            _loadTaskList.Add(new ActorLoadTask(prefab, false, true, ResourcePriority.Normal, delay));
        }
    }
    /// <summary>
    /// Always appends a new task and never merges it with an existing load of the same prefab.
    /// </summary>
    private void AddLoadActorTask(string prefab, bool isForceLoad, ResourcePriority priority = ResourcePriority.High)
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("Add load actor task: {0}, {1}, {2}, {3}.", prefab, isForceLoad, priority, Time.unscaledTime));
        }

        _loadTaskList.Add(new ActorLoadTask(prefab, true, isForceLoad, priority, 0f));
    }

    /// <summary>
    /// Returns the index of the first task whose direction (true for load, false for unload) and
    /// prefab both match, or -1 when none does.
    /// </summary>
    private int GetLoadActorTaskIndex(string prefab, bool isLoad)
    {
        int taskCount = _loadTaskList.Count;
        for (int i = 0; i < taskCount; ++i)
        {
            ActorLoadTask loadTask = _loadTaskList[i];
            if (loadTask.IsLoad == isLoad)
            {
                if (loadTask.Prefab == prefab)
                {
                    return i;
                }
            }
        }
        return -1;
    }

    /// <summary>
    /// On a level change the character is unloaded at once, and then the whole queue is cleared.
    /// This also discards the unload tasks that call just added.
    /// </summary>
    private void OnLevelUnload(string newLevel)
    {
        UnloadCharacter(0f);
        _loadTaskList.Clear();
    }

    /// <summary>
    /// Records what to preview and queues its loading. A new prefab releases the old one with no
    /// delay, flushes the queue and starts the new load, while the same character and stage only
    /// revisit the load parameters. Ids are updated even when a different stage maps to the same
    /// prefab, and soulPressId is taken only when the id or stage changed.
    /// </summary>
    public void PreloadCharacter(int characterId, int stage, int soulPressId = 0, bool isForceLoad = true, ResourcePriority priority = ResourcePriority.High, PreviewType previewType = PreviewType.CharacterSkill, PreviewKnifeType previewKnife = PreviewKnifeType.None)
    {
        if (Global.LOG)
        {
            Debug.Log(string.Format("Preload character {0}, stage {1}, is force load {2}, priority {3}.", characterId, stage, isForceLoad, priority));
        }

        _curPreviewType = previewType;
        // The soul-press collider is shown only for soul-press previews.
        soulPressCollider.gameObject.SetActive(_curPreviewType == PreviewType.SoulPress);
        
        ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;

        bool isCharacterChanged = false;

        if (_characterId != characterId || _stage != stage)
        {
            CharacterResourceConfig.CharacterResource resourcePrefab = CharacterResourceConfig.GetResourceConfigByCharacterId(characterId, stage);
            string prefab = actorResourceMgr.GetBasePrefabName(resourcePrefab.prefab);
            if (_characterPrefab != prefab)
            {
                isCharacterChanged = true;

                // The old prefab is released before _characterPrefab is overwritten, because
                // UnloadCharacterImpl reads that field to know what to queue.
                UnloadCharacterImpl(0f);

                _characterPrefab = prefab;
                // Runs after the old prefab's unload is queued, so that unload is restarted with
                // zero delay and stale idle loads are dropped before the new load is appended.
                UpdateLoadActorTaskList();
                LoadCharacter(isForceLoad, priority);

                PreloadBuffFx();
            }

            _characterId = characterId;
            _stage = stage;
            _soulPressStage = soulPressId;
        }

        if (!isCharacterChanged)
        {
            // 相同角色不同的加载参数
            bool isReLoad = false;
            // Finds a queued load of the same prefab to compare its parameters with this request.
            int loadTaskIndex = GetLoadActorTaskIndex(_characterPrefab, true);
            if(loadTaskIndex != -1)
            {
                ActorLoadTask loadTask = _loadTaskList[loadTaskIndex];
                // A request whose priority has a greater enum value than the queued task's forces
                // a new task.
                if (loadTask.Priority < priority)
                {
                    isReLoad = true;
                }
            }

            // A forced request upgrades a queued non-forced load. With no queued load, it reloads
            // only if the prefab is not yet loaded.
            if (!isReLoad && isForceLoad)
            {
                if (loadTaskIndex != -1)
                {
                    ActorLoadTask loadTask = _loadTaskList[loadTaskIndex];
                    if (!loadTask.IsForceLoad)
                    {
                        isReLoad = true;
                    }
                }
                else
                {
                    if (!IsCharacterLoaded)
                    {
                        isReLoad = true;
                    }
                }
            }

            if (isReLoad)
            {
                if (Global.LOG)
                {
                    Debug.Log("Update load task param: " + _characterPrefab);
                }

                // The existing load is cancelled first, so this path never leaves two loads of the
                // prefab queued.
                if (loadTaskIndex != -1)
                {
                    CancelLoadActorTask(loadTaskIndex);
                }

                LoadCharacter(isForceLoad, priority);
            }
        }
    }

    /// <summary>
    /// Cancels pending unloads of the character prefab and of each shared actor it uses, then
    /// queues the load. Cancelling first keeps a delayed unload from an earlier close from sitting
    /// in the queue alongside the new load.
    /// </summary>
    private void LoadCharacter(bool isForceLoad, ResourcePriority priority)
    {
        CancelUnloadActorTask(_characterPrefab);

        ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;

        List<ActorSharedResource> sharedResourceList = actorResourceMgr.GetSharedResourceList(_characterPrefab);
        for (int i = 0; i < sharedResourceList.Count; ++i)
        {
            ActorSharedResource sharedResource = sharedResourceList[i];
            // Shared entries flagged isOnlyResource are skipped here and in the matching unload
            // loop, so this class never queues or cancels tasks for them.
            if (sharedResource.isOnlyResource)
            {
                continue;
            }

            CancelUnloadActorTask(sharedResource.actor);
        }

        AddLoadActorTask(_characterPrefab, isForceLoad, priority);
    }
    /// <summary>
    /// Releases the character and the buff effect after delay, but releases the skill prefab at
    /// once.
    /// </summary>
    public void UnloadCharacter(float delay)
    {
        UnloadCharacterImpl(delay);
        UnloadBuffFx(delay);
        UnloadSkill(0f);
    }
    /// <summary>
    /// Kills the spawned actor, queues release of the character prefab and its shared actors, and
    /// clears the preloaded ids. KillCharacter must run first while _characterPrefab still names
    /// the prefab, because it passes that name to the effect despawn coroutine.
    /// </summary>
    private void UnloadCharacterImpl(float delay)
    {
        KillCharacter();

        if (_characterPrefab != string.Empty)
        {
            AddUnloadActorTask(_characterPrefab, delay);
           
            ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
            if (actorResourceMgr != null)
            {
                List<ActorSharedResource> sharedResourceList = actorResourceMgr.GetSharedResourceList(_characterPrefab);
                for (int i = 0; i < sharedResourceList.Count; ++i)
                {
                    ActorSharedResource sharedResource = sharedResourceList[i];
                    if (sharedResource.isOnlyResource)
                    {
                        continue;
                    }

                    AddUnloadActorTask(sharedResource.actor, delay);
                }
            }

            _characterPrefab = string.Empty;
        }

        // The ids are reset even when no prefab was set, so IsPrepared is false afterwards.
        _characterId = 0;
        _stage = 0;
        _soulPressStage = 0;
    }
    public bool IsCharacterLoaded
    {
        get
        {
            ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
            bool isLoaded = actorResourceMgr.IsPrefabLoaded(_characterPrefab, true, true, false, false);
            return isLoaded;
        }
    }
    /// <summary>
    /// A character with no skill prefab counts as loaded, so IsPrepared does not wait on a skill.
    /// </summary>
    public bool IsSkillLoaded
    {
        get
        {
            if(_skillPrefab == string.Empty)
            {
                return true;
            }

            ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
            bool isLoaded = actorResourceMgr.IsPrefabLoaded(_skillPrefab, true, true, false, false);
            return isLoaded;
        }
    }
    /// <summary>
    /// True only when a character is preloaded and the character, skill and "Buff" prefabs are all
    /// reported loaded.
    /// </summary>
    public bool IsPrepared
    {
        get
        {
            return _characterId != 0 && IsCharacterLoaded && IsSkillLoaded && IsBuffFxLoaded;
        }
    }
    /// <summary>
    /// Resolves the skill prefab from the first path of the skill's first prefab group; a missing
    /// config or an empty group leaves it empty. Repeating the same id does nothing.
    /// </summary>
    public void PreloadSkill(int skillId)
    {
        if (_skillId == skillId)
        {
            return;
        }

        string prefab = string.Empty;
        SkillPrefabConfig.PrefabConfig prefabConfig = SkillPrefabConfig.Instance.FindPrefabConfig(skillId);
        if (prefabConfig != null)
        {
            SkillPrefabConfig.PrefabGroup[] prefabList = prefabConfig.prefabGroupList;
            if (prefabList.Length == 0)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning("Empty prefab group of assist skill: " + skillId);
                }
            }
            else
            {
                string[] prefabs = prefabList[0].prefabList;
                if (prefabs.Length == 0)
                {
                    if (Global.DEBUG)
                    {
                        Debug.LogWarning("Empty prefab of assist skill: " + skillId);
                    }
                }
                else
                {
                    string path = prefabs[0];
                    prefab = ActorResourceManager.Instance.GetBasePrefabName(path);
                }
            }
        }

        // When the prefab changes, the spawned actor is killed and the old skill prefab is
        // released before the new one is queued as a forced High load. UnloadSkill resets
        // _skillId, which is set again below.
        if (_skillPrefab != prefab)
        {
            KillCharacter();
            UnloadSkill(0f);

            _skillPrefab = prefab;
            if (_skillPrefab != string.Empty)
            {
                CancelUnloadActorTask(_skillPrefab);
                AddLoadActorTask(_skillPrefab, true);
            }
        }

        _skillId = skillId;
    }
    /// <summary>
    /// Despawns every live instance of the skill prefab before queueing its release. _skillId is
    /// cleared even when there is no prefab.
    /// </summary>
    private void UnloadSkill(float delay)
    {
        _skillId = 0;

        if (_skillPrefab != string.Empty)
        {
            ActorResourceManager.Instance.DespawnAllInstance(_skillPrefab);

            AddUnloadActorTask(_skillPrefab, delay);

            _skillPrefab = string.Empty;
        }
    }

    /// <summary>
    /// Releases only the character, after 0.1 seconds; the skill and the buff effect are left as
    /// they are.
    /// </summary>
    public void UnloadLingLuoCharacter() 
    {
        UnloadCharacterImpl(0.1f);
    }
    /// <summary>
    /// Unlike actor prefabs, "Buff" is loaded straight through ActorResourceManager rather than the
    /// task queue, after any pending unload of it is cancelled.
    /// </summary>
    private void PreloadBuffFx()
    {
        if(_isPeloadBuffFx)
        {
            return;
        }
        _isPeloadBuffFx = true;
        
        ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
        string xfxPrefab = "Buff";
        actorResourceMgr.CancelUnloadPrefab(xfxPrefab);
        actorResourceMgr.LoadPrefabAsync(xfxPrefab, false, ResourcePriority.High);
    }
    /// <summary>
    /// Releases "Buff" after delay, but only if PreloadBuffFx requested it.
    /// </summary>
    private void UnloadBuffFx(float delay = 0f)
    {
        if (!_isPeloadBuffFx)
        {
            return;
        }
        _isPeloadBuffFx = false;
        ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
        string xfxPrefab = "Buff";
        actorResourceMgr.UnloadPrefab(xfxPrefab, delay, true);
    }
    private bool IsBuffFxLoaded
    {
        get
        {
            ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
            string xfxPrefab = "Buff";
            bool isLoaded = actorResourceMgr.IsPrefabLoaded(xfxPrefab, true, false, false, false);
            return isLoaded;
        }
    }
    /// <summary>
    /// Spawns the preloaded character without casting. It refuses when nothing is preloaded or when
    /// a different character is already spawned.
    /// </summary>
    public void PreviewCharacter()
    {
        if (_characterId == 0 ||
            (_curCharacterId != 0 && _curCharacterId != _characterId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Is not prepared for preview, preload character {0}, spawned character {1}!", _characterId, _curCharacterId));
            }
            return;
        }

        SpawnCharacterImpl();
    }
    /// <summary>
    /// Spawns or reuses the actor and casts skillId. _skillId is set before SpawnCharacter because
    /// the spawn position and the initial skill list are read from it. A new actor casts through
    /// the delayed coroutine, while a reused one casts immediately.
    /// </summary>
    public void Preview(int skillId)
    {
        if (_characterId == 0 ||
            (_curCharacterId != 0 && _curCharacterId != _characterId))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Is not prepared for preview, preload character {0}, spawned character {1}!", _characterId, _curCharacterId));
            }
            return;
        }

        if (Global.LOG)
        {
            Debug.Log(string.Format("Preview skill: preload {0}, spawned {1}, skill {2}!", _characterId, _curCharacterId, skillId));
        }

        _skillId = skillId;

        bool isNewCharacter = SpawnCharacter();
        if (isNewCharacter)
        {
            // Only one delayed cast is kept, so a quick second Preview does not also fire the
            // earlier skill.
            if (_castSkillCoroutine != null)
            {
                StopCoroutine(_castSkillCoroutine);
            }

            _castSkillCoroutine = StartCoroutine(DelayCastSkill(_skillId));
        }
        else
        {
            _actorController.CastSkill(skillId, Orientation.None);
        }
    }
    /// <summary>
    /// Waits two frames after spawning before casting. It casts nothing if the actor was removed in
    /// the meantime, since KillCharacter and DespawnCharacter clear _actorController.
    /// </summary>
    private IEnumerator DelayCastSkill(int skillId)
    {
        yield return null;
        yield return null;

        if (_actorController != null)
        {
            _actorController.CastSkill(skillId, Orientation.None);
        }

        _castSkillCoroutine = null;
    }
    /// <summary>
    /// Releases with CLOSE_UNLOAD_DELAY. During that window, a PreloadCharacter for the same prefab
    /// cancels the queued unload in LoadCharacter.
    /// </summary>
    public void ClosePreview() 
    {
        UnloadCharacter(CLOSE_UNLOAD_DELAY);
    }

    /// <summary>
    /// Returns true when a new actor was spawned. An existing actor is reused only if its skill
    /// list holds _skillId, and it is then moved to that skill's spawn point; otherwise it is
    /// despawned and spawned again so the skill list is rebuilt. A failed spawn still returns true.
    /// </summary>
    private bool SpawnCharacter()
    {
        bool isNewCharacter = true;
        if (_curCharacterId != 0)
        {
            if (!IsContainsSkill(_skillList, _skillId))
            {
                DespawnCharacter();
                SpawnCharacterImpl();
            }
            else
            {
                _actorAttack.Actor.AttachPoint.FixPosition(GetSpawnPos());
                isNewCharacter = false;
            }
        }
        else
        {
            SpawnCharacterImpl();
        }
        return isNewCharacter;
    }
    private static bool IsContainsSkill(List<Skill> skillList, int id)
    {
        for (int i = 0; i < skillList.Count; ++i)
        {
            if (skillList[i].id == id)
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Adds or removes the given soul-press skin effect on the spawned actor, passing "EffectFront"
    /// along. It needs a spawned controller and returns otherwise.
    /// </summary>
    public void UpdateActorEffect(int soulPressStage, ActorEffectUpdateMode mode)
    {
        if (_actorController == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("cur actor not spawned!");
            }
            return;
        }

        _actorAttack.Actor.UpdateActorEffect(soulPressStage, mode, 0, "EffectFront");
    }

    /// <summary>
    /// Copies the preloaded ids into the _cur fields, spawns the prefab, hooks the skill-finished
    /// event and initializes the actor for preview. Only a failed Spawn resets _curCharacterId; a
    /// missing component or initializer returns with the earlier steps already applied.
    /// </summary>
    private void SpawnCharacterImpl()
    {
        _curCharacterId = _characterId;
        _curStage = _stage;
        _curSoulPressStage = _soulPressStage;

        Vector3 spawnPos = GetSpawnPos();
        _actorTransform = ActorResourceManager.Instance.Spawn(_characterPrefab, spawnPos, true);
        if (_actorTransform == null)
        {
            _curCharacterId = 0;
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to create character: " + _characterPrefab);
            }
            return;
        }

        _actorAttack = _actorTransform.GetComponent<ActorAttackState>();
        if (_actorAttack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} attack not bind!!!", _characterPrefab));
            }
            return;
        }

        _actorController = _actorAttack.Actor.Controller;
        if (_actorController == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} controller not bind!!!", _characterPrefab));
            }
            return;
        }

        _actorAttack.OnSkillFinishedEvent += OnSkillFinished;

        _actorAttack.Actor.AttachPoint.FixPosition(spawnPos);
        _actorController.SetAllowedActions(256);

        ActorInitializer actorInit = _actorAttack.Actor.Initializer;
        if (actorInit == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} initializer not bind!!!", _characterPrefab));
            }
            return;
        }


        ConfigManager configMgr = ConfigManager.Instance;

        // The skill list starts from the rankup config for this character and stage, then adds the
        // previewed skill if the config lacks it and it is non-zero. Example: config skills {A, B}
        // previewing C give {A, B, C}, while previewing B gives {A, B}.
        int configId = CharacterRankupConfig.GetConfigId(_curCharacterId, _curStage);
        CharacterRankupConfig characterStageConfig = configMgr.CharacterStage.GetConfigById(configId);
        int[] skillIds = characterStageConfig.SkillList;
        
        _skillList.Clear();
        for (int i = 0; i < skillIds.Length; ++i)
        {
            _skillList.Add(new Skill(skillIds[i], 1f));
        }
        if (!IsContainsSkill(_skillList, _skillId) && _skillId != 0)
        {
            _skillList.Add(new Skill(_skillId, 1f));
        }

        // Soul-press previews skip adding the skin effect here.
        if (_curPreviewType != PreviewType.SoulPress)
        {
            int soulPressSkinId = SoulPressMgr.GetSkinId(_curSoulPressStage);
            UpdateActorEffect(soulPressSkinId, ActorEffectUpdateMode.Add);
        }
        actorInit.InitForPreview(_curCharacterId, _curStage, _skillList, 0);
    }
    /// <summary>
    /// Returns the actor through ActorResourceManager.Despawn and clears every spawned-actor field.
    /// The effect removal must happen before _actorController is cleared, because UpdateActorEffect
    /// returns early when it is null.
    /// </summary>
    private void DespawnCharacter()
    {
        if (_actorTransform == null)
        {
            return;
        }

        ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
        if (actorResourceMgr != null)
        {
            actorResourceMgr.Despawn(_actorTransform);
        }
        _actorTransform = null;

        _actorController.SetForbidenActions(0);

        int soulPressSkinId = SoulPressMgr.GetSkinId(_curSoulPressStage);
        UpdateActorEffect(soulPressSkinId, ActorEffectUpdateMode.Remove);
        _actorController = null;

        _actorAttack.OnSkillFinishedEvent -= OnSkillFinished;
        _actorAttack = null;

        _curCharacterId = 0;
        _curStage = 0;
        _curSoulPressStage = 0;
    }
    /// <summary>
    /// Works like DespawnCharacter, but kills the actor through Actor.Dead instead. Its effect
    /// instances are then despawned one frame later by DespawnFxInstance.
    /// </summary>
    private void KillCharacter()
    {
        if (_actorTransform == null)
        {
            return;
        }

        _actorAttack.Actor.Dead();
        _actorTransform = null;

        _actorController.SetForbidenActions(0);

        int soulPressSkinId = SoulPressMgr.GetSkinId(_curSoulPressStage);
        UpdateActorEffect(soulPressSkinId, ActorEffectUpdateMode.Remove);
        _actorController = null;

        _actorAttack.OnSkillFinishedEvent -= OnSkillFinished;
        _actorAttack = null;

        _curCharacterId = 0;
        _curStage = 0;
        _curSoulPressStage = 0;

        // The prefab name is passed as an argument now, so later changes to _characterPrefab do
        // not affect which prefab the coroutine cleans up.
        StartCoroutine(DespawnFxInstance(_characterPrefab));
    }
    /// <summary>
    /// Static, so it depends only on the name passed in. It waits one frame, then despawns the
    /// effect instances of the character prefab and of each shared actor not flagged
    /// isOnlyResource.
    /// </summary>
    private static IEnumerator DespawnFxInstance(string characterPrefab)
    {
        yield return null;
        
        ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
        if (actorResourceMgr != null)
        {
            actorResourceMgr.DespawnFxInstance(characterPrefab);

            List<ActorSharedResource> sharedResourceList = actorResourceMgr.GetSharedResourceList(characterPrefab);
            for (int i = 0; i < sharedResourceList.Count; ++i)
            {
                ActorSharedResource sharedResource = sharedResourceList[i];
                if (sharedResource.isOnlyResource)
                {
                    continue;
                }

                actorResourceMgr.DespawnFxInstance(sharedResource.actor);
            }
        }
    }

    /// <summary>
    /// Forwards the actor's skill-finished event to SkillFinishedEvent listeners.
    /// </summary>
    private void OnSkillFinished()
    {
        if (SkillFinishedEvent != null)
        {
            SkillFinishedEvent();
        }
    }

    /// <summary>
    /// Skill previews look up the skill's previewPos and use the left point for Left and the middle
    /// point otherwise. Soul-press previews always use soulPressSpawnPosition.
    /// </summary>
    private Vector3 GetSpawnPos()
    {
        if (_curPreviewType == PreviewType.CharacterSkill)
        {
            SkillAnimationConfig skillConfig = SkillAnimationConfig.Instance;
            SkillPreviewSpawnPos pos = skillConfig.GetConfig(_skillId).previewPos;
            if (pos == SkillPreviewSpawnPos.Left)
            {
                return leftSpawnPosition.position;
            }
            return middleSpawnPosition.position;
   
        }
        return soulPressSpawnPosition.position;
    }

    public Vector3 GetLingLuoPiaoDaiPos() { return lingluoPiaoDaiPosition.position;}
    public Vector3 GetLingLuoGuanPanPos() { return lingluoGuanPanPosition.position;}

    /// <summary>
    /// Spawns a character at lingluoPlayerPostion straight from its config, bypassing the load
    /// queue and leaving the preloaded and spawned id fields as they are. It overwrites
    /// _characterPrefab, so UnloadLingLuoCharacter later releases this prefab, and it initializes
    /// the actor with a null skill list.
    /// </summary>
    public void SpawnCharacterLingluoImpl(int characterid, int chracterStage)
    {
        ActorResourceManager actorResourceMgr = ActorResourceManager.Instance;
        CharacterResourceConfig.CharacterResource resourcePrefab = CharacterResourceConfig.GetResourceConfigByCharacterId(characterid, chracterStage);
        string prefab = actorResourceMgr.GetBasePrefabName(resourcePrefab.prefab);
        
        _characterPrefab = prefab;
        
        Vector3 spawnPos = GetPlayerLingluoPos();
        _actorTransform = ActorResourceManager.Instance.Spawn(_characterPrefab, spawnPos, true);
        if (_actorTransform == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to create character: " + _characterPrefab);
            }
            return;
        }

        _actorAttack = _actorTransform.GetComponent<ActorAttackState>();
        if (_actorAttack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} attack not bind!!!", _characterPrefab));
            }
            return;
        }

        _actorController = _actorAttack.Actor.Controller;
        if (_actorController == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} controller not bind!!!", _characterPrefab));
            }
            return;
        }

        _actorAttack.OnSkillFinishedEvent += OnSkillFinished;

        _actorAttack.Actor.AttachPoint.FixPosition(spawnPos);
        _actorController.SetAllowedActions(256);

        ActorInitializer actorInit = _actorAttack.Actor.Initializer;
        if (actorInit == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Actor {0} initializer not bind!!!", _characterPrefab));
            }
            return;
        }


        ConfigManager configMgr = ConfigManager.Instance;

        int configId = CharacterRankupConfig.GetConfigId(characterid, chracterStage);
        CharacterRankupConfig characterStageConfig = configMgr.CharacterStage.GetConfigById(configId);

        actorInit.InitForPreview(characterid, chracterStage, null, 0);
    }
    public Vector3 GetPlayerLingluoPos() {return lingluoPlayerPostion.position;}
}
