/*
 * Drives the main scene's camera moves between scene types and between numbered battle scenes. It
 * also tracks the NPC binders present and reacts to level lifecycle events. MoveToScene records
 * the previous type, raises the transition flag and starts a CameraPanning. The panning's finished
 * callback clears the flag, which raises OnSceneChangedEvent. On a level load the actor helper is
 * initialised and the scene type is set to Home. On a level start the players are spawned. On an
 * unload the object is hidden, the helper uninitialised and the NPC list emptied.
 */
using UnityEngine;
using System.Collections.Generic;

public class MainSceneManager : SceneSingleton<MainSceneManager> {
    private const int OTHER_PLAYER_SORTING_ORDER = 1;
    private const int PLAYER_SORTING_ORDER = 1000;
    private const float TICK_INTERVAL = 0.1f;

    public List<Vector3> playerLocation;
    /// <summary>
    /// Indexed by casting a SceneType to int; null entries are allowed and are skipped when
    /// listeners are added.
    /// </summary>
    public CameraPanning[] sceneCameraPanning;
    /// <summary>
    /// Holds two entries per battle scene id. The entry at (id-1)*2 is the move into that scene
    /// from the previous id. The entry at (id-1)*2+1 is the panning that settles on the scene
    /// itself.
    /// </summary>
    public CameraPanning[] battleScenePanning;
    public CameraPanning firstBattleScenePanning;

    public event Callback<bool> OnSceneChangedEvent;
    public event Callback OnBattleSceneChangedEvent;

    public event Callback FirstBattleScenePanningFinishedEvent;

    public float otherPlayerY = 1.0f;
    public float cameraPanningDelay = 1.0f;

    private SceneType _curSceneType;
    private SceneType _preSceneType;
    private bool _isMovingForward;
    private bool _isInTransition = false;
    private int _curBattleSceneId = 1;
    /// <summary>
    /// Odd values mean the camera targets a battle scene itself and even values a between-scene
    /// move. The starting value of 1 makes IsBattleScene true.
    /// </summary>
    private int _curBattleScenePanningIndex = 1;
    private List<NpcBinder> _npcList = new List<NpcBinder>();

    public bool IsInTransition {
        get {
            return _isInTransition;
        }

        // Only a real change is stored and reported, so setting the same value twice raises
        // OnSceneChangedEvent once.
        private set {
            if (_isInTransition == value) {
                return;
            }

            _isInTransition = value;

            if (OnSceneChangedEvent != null) {
                OnSceneChangedEvent(_isInTransition);
            }
        }
    }

    public bool IsMovingForward {
        get {
            return _isMovingForward;
        }
    }

    public bool IsBattleScene {
        get {
            return _curBattleScenePanningIndex % 2 == 1;
        }
    }

    public int CurBattleSceneId {
        get {
            return _curBattleSceneId;
        }
    }

    public SceneType CurSceneType {
        get {
            return _curSceneType;
        }

        // Ignoring a repeat keeps PreSceneType from being overwritten with the current type.
        private set {
            // 鍚屼竴涓満鏅笉閲嶅璁剧疆
            if (_curSceneType == value) { return; }

            PreSceneType = _curSceneType;
            _curSceneType = value;
        }
    }

    public SceneType PreSceneType {
        get {
            return _preSceneType;
        }

        private set {
            _preSceneType = value;
        }
    }

    /// <summary>
    /// 褰撳墠鎵€澶勭殑鍦烘櫙
    /// </summary>
    /// <value>The state of the player scene.</value>
    public SceneType PlayerSceneType {
        get {
            // Every type other than Home or Prepare is reported as Prepare.
            return (CurSceneType == SceneType.Home || CurSceneType == SceneType.Prepare) ? CurSceneType : SceneType.Prepare;
        }
    }

    /// <summary>
    /// Subscribes to the LevelManager events here; OnDestroy removes the same handlers.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        if (Global.DEBUG && playerLocation.Count < 2) {
            Debug.LogWarning("Scene target list is invalid!");
        }

        if (Global.DEBUG && sceneCameraPanning.Length < 5 || firstBattleScenePanning == null) {
            Debug.LogWarning("Invalid scene camera panning!");
        }

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartLoadingEvent += OnLevelUnload;
        levelMgr.LevelLoadedEvent += OnLevelLoaded;
        levelMgr.LevelStartEvent += OnLevelStart;

        AddListener();
    }

    protected override void OnDestroy() {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;

        if (levelMgr != null) {
            levelMgr.LevelStartLoadingEvent -= OnLevelUnload;
            levelMgr.LevelLoadedEvent -= OnLevelLoaded;
            levelMgr.LevelStartEvent -= OnLevelStart;
        }

        MainSceneActorUtil mainSceneActorUtil = SceneSingleton<MainSceneActorUtil>.Instance;
        if (mainSceneActorUtil != null) {
            mainSceneActorUtil.UnInit();
        }

        RemoveListener();
        base.OnDestroy();
    }

    private void AddListener() {
        // Battle pannings are not null-checked here, unlike the scene pannings below.
        for (int i = 0; i < battleScenePanning.Length; ++i) {
            CameraPanning battlePanning = battleScenePanning[i];
            EventDelegate.Add(battlePanning.onFinished, OnBattleScenePanningFinished);
        }

        for (int i = 0; i < sceneCameraPanning.Length; ++i) {
            CameraPanning panning = sceneCameraPanning[i];
            if (panning == null) {
                continue;
            }

            EventDelegate.Add(panning.onFinished, OnSceneCameraPanningFinished);
        }

        EventDelegate.Add(firstBattleScenePanning.onFinished, OnFristBattleScenePanningFinished);
    }

    private void RemoveListener() {
        for (int i = 0; i < battleScenePanning.Length; ++i) {
            CameraPanning battlePanning = battleScenePanning[i];
            EventDelegate.Remove(battlePanning.onFinished, OnBattleScenePanningFinished);
        }

        for (int i = 0; i < sceneCameraPanning.Length; ++i) {
            CameraPanning panning = sceneCameraPanning[i];
            if (panning == null) {
                continue;
            }

            EventDelegate.Remove(panning.onFinished, OnSceneCameraPanningFinished);
        }

        EventDelegate.Remove(firstBattleScenePanning.onFinished, OnFristBattleScenePanningFinished);
    }

    /// <summary>
    /// The newly named level is checked first: if it is the main level, this object is shown. If
    /// LevelManager still reports the main level, the object is then hidden, the helper
    /// uninitialised and the NPC list emptied. When both hold, the later SetActive(false) wins.
    /// </summary>
    private void OnLevelUnload(string newLevel) {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;

        // 涓嶇鏄粈涔堝満鏅兘鏄剧ず
        if (newLevel == levelMgr.MainLevel) {
            gameObject.SetActive(true);
        }

        // 搴旇鏄潈闄愪笉瓒筹紝涓嶅姞杞戒富鍦烘櫙锛屽仛鐗规畩澶勭悊锛屾殏鏃舵挙鍥?
        if (!levelMgr.IsMainLevel) {
            return;
        }
        
        gameObject.SetActive(false);

        MainSceneActorUtil mainSceneActorUtil = SceneSingleton<MainSceneActorUtil>.Instance;
        if (mainSceneActorUtil != null) {
            mainSceneActorUtil.UnInit();
        }

        _npcList.Clear();
    }

    private void OnLevelLoaded() {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (!levelMgr.IsMainLevel) {
            return;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        // The actor helper is initialised before the scene type is set, and the battle scene id is
        // taken from the mission's current level. Assigning CurSceneType directly starts no
        // panning and leaves IsInTransition unchanged.
        MainSceneActorUtil.Instance.Init();

        InitBattleSceneId();
        CurSceneType = SceneType.Home;

        HttpLogMgr.WorkEnd();
    }

    private void InitBattleSceneId() {
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        _curBattleSceneId = LevelConfigs.GetSceneIdByLevelId(missionMgr.CurLevel);
    }

    private void OnLevelStart() {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (!levelMgr.IsMainLevel) {
            return;
        }

        MainSceneActorUtil.Instance.SpawnAllPlayer();
    }

    /// <summary>
    /// Returns false for Max or for the current non-battle type. BattleScene may be requested again
    /// to move between battle scenes, with param1 as the target id. In that case the type does not
    /// change, so the transition flag is not raised.
    /// </summary>
    public bool MoveToScene(SceneType sceneType, bool isTeleport = false, int param1 = 0) {
        if (sceneType == SceneType.Max || (_curSceneType == sceneType && sceneType != SceneType.BattleScene)) {
            return false;
        }

        if (_curSceneType != sceneType) {
            IsInTransition = true;
        }

        CurSceneType = sceneType;

        if (_curSceneType == SceneType.BattleScene) {
            MoveToBattleScene(param1, isTeleport);
        } else {
            CameraPanning scenePanning = sceneCameraPanning[(int)_curSceneType];
            if (scenePanning != null) {
                // The start delay is applied only when switching between Home and Prepare; other
                // moves start at once.
                float delay = IsHomeOrPrepareScene() ? cameraPanningDelay : 0;
                scenePanning.StartPanning(isTeleport, delay);
            } else {
                if (Global.DEBUG) {
                    Debug.LogWarning("Failed to get camera panning for scene: " + _curSceneType);
                }

                // Without a panning there is no finished callback, so the transition is ended
                // here.
                OnSceneChanged();
            }
        }

        // Runs after the panning has started; it moves the player only when the new type is Home
        // or Prepare.
        OnSceneStartChange(isTeleport);
        return true;
    }

    private bool IsHomeOrPrepareScene() {
        // Relies on PreSceneType having just been updated by the CurSceneType setter.
        return (_preSceneType == SceneType.Home && _curSceneType == SceneType.Prepare) || 
            (_preSceneType == SceneType.Prepare && _curSceneType == SceneType.Home);
    }

    private void OnSceneStartChange(bool isTeleport) {
        if (_curSceneType != SceneType.Home && _curSceneType != SceneType.Prepare) {
            return;
        }

        if (isTeleport) {
            PlayerTeleport();
        } else {
            PlayerMoveToTarget();
        }
    }

    /// <summary>
    /// An invalid id ends the transition and leaves the stored battle id and panning index as they
    /// were.
    /// </summary>
    private void MoveToBattleScene(int sceneId, bool isTeleport = false) {
        if (!Singleton<ConfigManager>.Instance.Scene.IsValidScene(sceneId)) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Invalid scene id :{0}", sceneId));
            }
            OnSceneChanged();
            return;
        }

        int oldSceneId = _curBattleSceneId;

        // Equal ids count as forward, so re-entering the same scene takes the forward path.
        _isMovingForward = sceneId >= oldSceneId;
        _curBattleSceneId = sceneId;

        CameraPanning battlePanning = null;
        if (isTeleport || !IsBattleScene) {
            // Teleporting, or arriving from a between-scene state, goes straight to the scene's
            // own odd entry: id 3 gives index 5.
            _curBattleScenePanningIndex = GetBattlePanningIndex(_curBattleSceneId) + 1;
            battlePanning = GetBattleScenePanning(_curBattleScenePanningIndex);
        } else {
            // Both moving from 2 to 3 and from 3 to 2 pick index 4, the entry between scenes 2 and
            // 3. The resulting even index makes IsBattleScene false afterwards, so the next call
            // takes the branch above.
            int desSceneId = _isMovingForward ? _curBattleSceneId : _curBattleSceneId + 1;
            _curBattleScenePanningIndex = GetBattlePanningIndex(desSceneId);
            battlePanning = GetBattleScenePanning(_curBattleScenePanningIndex);
        }

        if (battlePanning != null) {
            battlePanning.StartPanning(isTeleport, 0);
        } else {
            OnSceneChanged();
        }
    }

    public void MoveToFirstBattleScene() {
        // Changes neither the scene type nor the transition flag; completion is reported only
        // through FirstBattleScenePanningFinishedEvent.
        firstBattleScenePanning.StartPanning(false, 0);
    }

    private void OnFristBattleScenePanningFinished() {
        if (FirstBattleScenePanningFinishedEvent != null) {
            FirstBattleScenePanningFinishedEvent();
        }
    }

    private static int GetBattlePanningIndex(int charpterId) {
        // Chapter 1 maps to 0 and chapter 3 to 4; adding 1 gives the scene's own entry.
        return (charpterId - 1) * 2;
    }

    private CameraPanning GetBattleScenePanning(int index) {
        CameraPanning panning = null;
        // An out-of-range index returns null, which makes MoveToBattleScene end the transition at
        // once.
        if (index >= 0 && index < battleScenePanning.Length) {
            panning = battleScenePanning[index];
            return panning;
        }

        return null;
    }

    private void PlayerTeleport() {
        MainSceneActorUtil.Instance.PlayerTeleport();
    }

    private void PlayerMoveToTarget() {
        MainSceneActorUtil.Instance.PlayerMoveToTarget();
    }

    private void OnBattleScenePanningFinished() {
        // Only an odd-indexed panning ends the transition, but listeners are told after every
        // battle panning finishes.
        if (IsBattleScene) {
            OnSceneChanged();
        }

        if (OnBattleSceneChangedEvent != null) {
            OnBattleSceneChangedEvent();
        }
    }

    private void OnSceneCameraPanningFinished() {
        OnSceneChanged();
    }

    private void OnSceneChanged() {
        IsInTransition = false;
    }

    public void AddNpc(NpcBinder npc) {
        _npcList.Add(npc);
    }

    public void RemoveNpc(NpcBinder npc) {
        _npcList.Remove(npc);
    }

    /// <summary>
    /// Returns the first registered NPC with the given type, or null after a debug warning.
    /// </summary>
    public NpcBinder FindNpc(SystemType type) {
        for (int i = 0; i < _npcList.Count; ++i) {
            NpcBinder npc = _npcList[i];
            if (npc.SystemType == type) {
                return npc;
            }
        }

        if (Global.DEBUG) {
            Debug.LogWarning("Failed to find npc: " + type);
        }

        return null;
    }
}
