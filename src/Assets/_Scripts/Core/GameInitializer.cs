/*
 * Drives game startup in one of two modes, then reacts to login state changes. With
 * isLoadAllOnInit set, Awake loads configs and instantiates every preload prefab synchronously,
 * fires GameLoadedEvent and then GameInitEvent, and Start loads the first level directly.
 * Otherwise Start runs the GameInitAsync coroutine, which loads the first-load prefabs, fires the
 * same two events in the same order, activates the first level and later begins the staged
 * game-start preload. Login states then trigger further preloads, game start and logout through
 * OnLoginStateChanged. A separate FIFO queue of AsyncTask items runs callbacks one at a time on
 * the thread pool, advanced by a timer on the main thread.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Threading;
using DG.Tweening;

/// <summary>
/// 游戏初始化Mono， 从这里开始游戏的初始化，实现游戏的Update，LateUpdate，FixedUpdate
/// </summary>
public class GameInitializer : Singleton<GameInitializer>
{
    /// <summary>
    /// An empty string skips loading and activating a first level, both in Start and in
    /// GameInitAsync.
    /// </summary>
    public string firstLevel = string.Empty;
    /// <summary>
    /// Level started by Logout.
    /// </summary>
    public string loginLevel = "Login";

    /// <summary>
    /// Seconds GameInitAsync waits after firing GameInitEvent before the low-priority preload;
    /// WaitForSeconds counts scaled time.
    /// </summary>
    public float preloadOnGameInitWaitTime = 5;

    public bool isLoadAllOnInit; // 是否全部提前初始化，编辑器模式下提高场景编辑效率
    public List<TagNamePair> firstLoadPrefabList; // 初始加载列表

    /// <summary>
    /// Requested at low priority with no completion callback, so these are loaded but not
    /// instantiated here, and only if login has not yet reached GameStart.
    /// </summary>
    public List<TagNamePair> gameStartAsyncPreloadPrefabList; // 初始化完成后异步接收加载列表

    public event Callback GameLoadedEvent; // 游戏初始化基础数据加载完毕，可以刷新主界面
    public event Callback GameInitEvent; // 游戏初始化完毕，可以登录

    public bool allowDebugging; // 打开Debug Log按钮

    /// <summary>
    /// First-load prefabs still outstanding; set to the list count, decremented by CreateInstance,
    /// polled by GameInitAsync until it reaches zero.
    /// </summary>
    int _asyncLoadCount = 0;
    /// <summary>
    /// Game-start prefabs still outstanding; set by LoadGameStarPrefabs, decremented per completed
    /// load, and GameStartAsync waits until it is zero or below.
    /// </summary>
    int _asyncGameStarLoadCount = 0;
    /// <summary>
    /// Last list index already requested by IELoadGameStarPrefabs; 0 selects its first stage.
    /// </summary>
    int _asyncGameStarLoadIndex = 0;
    /// <summary>
    /// Number of completed IELoadGameStarPrefabs stages; 1 selects the second stage.
    /// </summary>
    int _ieCount = 0;
    bool _isGameLoaded = false;
    bool _isGameInit = false;
    /// <summary>
    /// Set only by GameStartAsync once its wait ends, after which LoadGameStarPrefabs just zeroes
    /// the counter.
    /// </summary>
    bool _gameStartPreloaded = false; // 游戏是否开始加载资源
    /// <summary>
    /// Lets OnDestroy unsubscribe only when one of the two subscription paths actually ran.
    /// </summary>
    bool _isRegisterLoginState = false;

    /// <summary>
    /// Incremented before use, so the first task id is 1.
    /// </summary>
    int _asyncTaskId;
    List<AsyncTask> _asyncTaskList = new List<AsyncTask>();
    /// <summary>
    /// Exists only while tasks are queued: created by AddAsyncTask, cancelled when the queue
    /// empties or on destroy.
    /// </summary>
    TimerEvent _asyncTaskTimer;

    public bool IsGameLoaded {
        get { return _isGameLoaded; }
    }

    /// <summary>
    /// One queued callback that can run either on a pool thread (Begin) or inline on the caller
    /// (Excute), whichever comes first.
    /// </summary>
    public class AsyncTask
    {
        int _id;
        WaitCallback _callBack;
        object _state;
        /// <summary>
        /// Kept as ints so Interlocked.Exchange can write them from the pool thread while the main
        /// thread reads them.
        /// </summary>
        int _isRunning;
        int _isFinished;
        /// <summary>
        /// Signalled only by the pool-thread path; the inline path in Excute never sets it.
        /// </summary>
        ManualResetEvent _finishEvent = new ManualResetEvent(false);

        public AsyncTask(int id, WaitCallback callBack, object state)
        {
            _id = id;
            _callBack = callBack;
            _state = state;
        }

        public int Id {
            get { return _id; }
        }

        public bool IsRunning {
            get { return _isRunning == 1; }
            private set { Interlocked.Exchange(ref _isRunning, value ? 1 : 0); }
        }

        public bool IsFinished {
            get { return _isFinished == 1; }
            private set { Interlocked.Exchange(ref _isFinished, value ? 1 : 0); }
        }

        /// <summary>
        /// Second calls are ignored, so the tick can call this on the head task without tracking
        /// what it already started.
        /// </summary>
        public void Begin()
        {
            if (IsRunning || IsFinished) {
                if (Global.DEBUG) {
                    Debug.LogWarning("Async task is all ready running or finished!");
                }
                return;
            }

            IsRunning = true;
            ThreadPool.QueueUserWorkItem(CallBack);
        }

        public void Excute()
        {
            if (IsFinished) {
                if (Global.DEBUG) {
                    Debug.LogWarning("Async task is all ready finished!");
                }
                return;
            }

            // The finished case already returned, so this reduces to IsRunning and blocks the
            // caller until the pool thread signals _finishEvent.
            if (IsRunning || IsFinished) {
                _finishEvent.WaitOne();
                if (Global.DEBUG) {
                    Debug.LogWarning(string.Format("Finish wait async task {0}!", _id));
                }
            } else {
                // Not started yet: runs on the calling thread and marks it finished without ever
                // setting IsRunning, so a later Begin returns early.
                _callBack(_state);
                IsFinished = true;
            }
        }

        void CallBack(object state)
        {
            _callBack(_state);
            // IsFinished is set before IsRunning is cleared, so a reader never sees both false and
            // starts the task again; the event is set last so a waiter wakes to a finished task.
            IsFinished = true;
            IsRunning = false;
            _finishEvent.Set();
        }
    }

    protected override void Awake()
    {
        base.Awake();
        // Tweens default to recyclable and independent of Time.timeScale.
        DOTween.defaultRecyclable = true;
        DOTween.defaultTimeScaleIndependent = true;
        Global.AllowDebugging = allowDebugging;
        if (isLoadAllOnInit) {
            if (Global.DEBUG) {
                Debug.LogWarning("Load all global components on init for protype.");
            }
            // Synchronous order: configs and first-load prefabs, full config load, random-name
            // config, game-start prefabs and templates; the events fire only after all of them.
            GameLoadedPreload();
            GameInitPreload();
            CreatePlayerPreload();
            LoginPreload();
            GameStartPreload();
            OnGameLoaded();
            OnGameInit();
            Singleton<LoginManager>.Instance.OnLoginStateChangedEvent += OnLoginStateChanged;
            _isRegisterLoginState = true;
        }
    }

    void clearOldDll()
    {
        string dllCode = ResourceManager.LoadTextFile("Config/DllVersion", ".txt", true);
        if (string.IsNullOrEmpty(dllCode))
        {
            return;
        }
        int dllVersion = 0;
        int.TryParse(dllCode, out dllVersion);
        if (dllVersion == 0)
        {
            return;
        }

        string loc = string.Format("{0}/{1}.cfg", Application.persistentDataPath, "Assembly-CSharp.dll");
        if (!System.IO.File.Exists(loc)) {
            return;
        }
        string dl = System.IO.File.ReadAllText(loc);
        if (string.IsNullOrEmpty(dl))
        {
            return;
        }
        int cacheDllVer = GetCacheDllVersion(dl);
        if (cacheDllVer != 0 && cacheDllVer < dllVersion)
        {
          string dldbLoc = string.Format("{0}/{1}.cfg.ld", Application.persistentDataPath, "Assembly-CSharp.dll");
          if (System.IO.File.Exists(dldbLoc))
          {
              System.IO.File.Delete(dldbLoc);
          }
          System.IO.File.Delete(loc);
          if (System.IO.File.Exists(dl)) {
              System.IO.File.Delete(dl);
          }
          RestartUtil.Restart();
        }
    }
    
    static int GetCacheDllVersion(string dllPath)
    {
        int version = 0;
        int idx = dllPath.IndexOf("Assembly-CSharp.dll");
        if (idx != -1)
        {
            int s = idx + "Assembly-CSharp.dll".Length+1;
            // 版本号
            string ver = dllPath.Substring(s, dllPath.Length-s).Trim();
            int.TryParse(ver, out version);
        }
        return version;
    }
    

    void Start()
    {
        float startTime = Time.realtimeSinceStartup;
        // In the synchronous mode the first level is loaded with LoadLevel rather than
        // LoadLevelAsync, and no coroutine runs.
        if (isLoadAllOnInit) {
            if (firstLevel != string.Empty) {
                Singleton<LevelLoader>.Instance.LoadLevel(firstLevel, true, true);
            }
        } else {
            StartCoroutine(GameInitAsync());
        }
    }

    protected override void OnDestroy()
    {
        if (_isRegisterLoginState) {
            LoginManager loginMgr = Singleton<LoginManager>.Instance;
            // The manager is null-checked before unsubscribing from it.
            if (loginMgr != null) {
                loginMgr.OnLoginStateChangedEvent -= OnLoginStateChanged;
            }
            _isRegisterLoginState = false;
        }

        if (_asyncTaskTimer != null) {
            _asyncTaskTimer.Cancel();
            _asyncTaskTimer = null;
        }

        base.OnDestroy();
    }

    void AsyncTaskTick()
    {
        // No more task to excute?
        if (_asyncTaskList.Count == 0) {
            _asyncTaskTimer.Cancel();
            _asyncTaskTimer = null;
            return;
        }

        // Check the first one
        AsyncTask task = _asyncTaskList[0];
        // Only the head is checked, so tasks run strictly in add order. Example: with tasks 1, 2,
        // 3 queued, a tick begins 1; the first tick after 1 finishes removes it and begins 2 at
        // once.
        if (task.IsFinished) {
            _asyncTaskList.RemoveAt(0);
            if (_asyncTaskList.Count > 0) {
                _asyncTaskList[0].Begin();
            }
        } else if (!task.IsRunning) {
            task.Begin();
        }
    }

    public int AddAsyncTask(WaitCallback callBack, object state)
    {
        if (_asyncTaskTimer == null) {
            // Registered with TimerEventMgr on unscaled time, so the queue keeps advancing when
            // Time.timeScale is 0.
            _asyncTaskTimer = Singleton<TimerEventMgr>.Instance.Add(0f, AsyncTaskTick, 0, 0.05f, TimeType.Unscaled);
        }

        _asyncTaskId++;
        _asyncTaskList.Add(new AsyncTask(_asyncTaskId, callBack, state));
        return _asyncTaskId;
    }

    /// <summary>
    /// Blocks if the task is running on the pool, or runs it inline if not yet begun. A task the
    /// tick has already removed is not found: only a warning is logged and nothing runs.
    /// </summary>
    public void WaitForAsyncTask(int taskId)
    {
        bool foundTask = false;
        for (int i = 0; i < _asyncTaskList.Count; ++i) {
            AsyncTask task = _asyncTaskList[i];
            if (task.Id == taskId) {
                task.Excute();
                foundTask = true;
                break;
            }
        }

        if (!foundTask) {
            Debug.LogWarning(string.Format("Invalid taskId {0}!", taskId));
        }
    }

    void OnLoginStateChanged(LoginState state)
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        // Everything is already loaded in this mode, so GameStart calls OnGameStart directly
        // instead of waiting on preloads.
        if (isLoadAllOnInit) {
            switch (state) {
            case LoginState.Connected:
                StartCoroutine(IELoadGameStarPrefabs());
                break;
            case LoginState.LoginSuccessNoPlayer:
                break;
            case LoginState.LoginSuccess:
                // A non-rapid login first logs out of the previous session, passing whether this
                // is a reconnect.
                if (!loginMgr.IsRapidLogin) {
                    gameMgr.OnGameLogout(loginMgr.IsReconnectLogin);
                }
                gameMgr.OnGameLogin(!loginMgr.IsRapidLogin, loginMgr.IsReconnectLogin);
                break;
            case LoginState.GameStart:
                gameMgr.OnGameStart(!loginMgr.IsRapidLogin);
                if (loginMgr.IsAutoStartGame) {
                    StartFirstLevel();
                }
                break;
            case LoginState.Logout:
                Logout();
                break;
            default:
                break;
            }
        } else {
            switch (state) {
            case LoginState.Connected:
                StartCoroutine(IELoadGameStarPrefabs());
                break;
            case LoginState.LoginSuccessNoPlayer:
                // Only the random-name config is needed for character creation.
                CreatePlayerPreloadAsync();
                break;
            case LoginState.LoginSuccess:
                LoginPreloadAsync();
                if (!loginMgr.IsRapidLogin) {
                    gameMgr.OnGameLogout(loginMgr.IsReconnectLogin);
                }
                gameMgr.OnGameLogin(!loginMgr.IsRapidLogin, loginMgr.IsReconnectLogin);
                break;
            case LoginState.GameStart:
                HttpLogMgr.SendLog(1, "开始加载资源!");
                // GameStartAsync loads the next preload stage and calls OnGameStart only after
                // preloading ends.
                StartCoroutine(GameStartAsync());
                break;
            case LoginState.Logout:
                Logout();
                break;
            default:
                break;
            }
        }
    }

    /// <summary>
    /// Issues the game-start list in stages, advancing each call. Example with 10 entries and
    /// ieCount 3: stage one has num = 10/3 = 3, capped to 3, and requests indices 0 to 3; stage two
    /// requests 4 to 9 and sets the index to 9; later calls loop from 10 to 10 and request nothing.
    /// </summary>
    IEnumerator IELoadGameStarPrefabs(int ieCount = -1)
    {
        ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
        GameManager gameMgr = Singleton<GameManager>.Instance;
        List<TagNamePair> sameStartPreloadList = gameMgr.GameStartPreloadList;

        int count = sameStartPreloadList.Count;

        if (_asyncGameStarLoadIndex == 0)
        {
            int num = count/3;
            if (ieCount != -1 && num > ieCount)
            {
                num = ieCount;
            }

            // The bound is inclusive, so stage one requests num + 1 entries.
            for (int i = 0; i <= num; i++)
            {
                resourceMgr.LoadPrefabAsync<Transform>(sameStartPreloadList[i].Name, ResourcePriority.Normal, true, CreateGameStartPreloadInstance);

            }
            _asyncGameStarLoadIndex = num;
            _ieCount++;
        } else if (_ieCount == 1) {
            int num = (count - _asyncGameStarLoadIndex)/3*2;
            for (int i = _asyncGameStarLoadIndex+1; i < count; i++)
            {
                resourceMgr.LoadPrefabAsync<Transform>(sameStartPreloadList[i].Name, ResourcePriority.Normal, true, CreateGameStartPreloadInstance);
            }
            _asyncGameStarLoadIndex = count - 1;
            _ieCount++;
        } else
        {
            for (int i = _asyncGameStarLoadIndex+1; i < count; i++)
            {
                resourceMgr.LoadPrefabAsync<Transform>(sameStartPreloadList[i].Name, ResourcePriority.Normal, true, CreateGameStartPreloadInstance);
            }
        }

        // All requests are issued before this first yield, since a coroutine body runs
        // synchronously when started.
        yield return new WaitForEndOfFrame();
    }

    void LoadGameStarPrefabs()
    {
        if (!_gameStartPreloaded)
        {
            ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
            GameManager gameMgr = Singleton<GameManager>.Instance;
            List<TagNamePair> sameStartPreloadList = gameMgr.GameStartPreloadList;
            int count = sameStartPreloadList.Count;
            _asyncGameStarLoadCount = count;
            // Resetting index and stage count makes the next IELoadGameStarPrefabs call start
            // again from stage one.
            _asyncGameStarLoadIndex = 0;
            _ieCount = 0;

            StartCoroutine(IELoadGameStarPrefabs(3));
            // Templates load synchronously here, on the main thread.
            Singleton<ConfigManager>.Instance.LoadConversationConfig();
            Singleton<TaskManager>.Instance.LoadTemplate();
            Singleton<PassiveSkillManager>.Instance.LoadTemplate();
            Singleton<BuffManager>.Instance.LoadTemplate();
        }
        else
        {
            // Already preloaded, so zero lets GameStartAsync's wait pass at once.
            _asyncGameStarLoadCount = 0;
        }
    }

    void OnGameLoaded()
    {
        _isGameLoaded = true;
        if (GameLoadedEvent != null) {
            GameLoadedEvent();
        }
    }

    void OnGameInit()
    {
        _isGameInit = true;
        if (GameInitEvent != null) {
            GameInitEvent();
        }
    }

    IEnumerator GameInitAsync()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.Preload();

        // Load pre prefab
        ResourceManager resourceMgr = Singleton<ResourceManager>.Instance;
        // If the list is empty the counter starts at 0 and the wait below ends in the same frame.
        int count = _asyncLoadCount = firstLoadPrefabList.Count;
        for (int i = 0; i < count; i++) {
            resourceMgr.LoadPrefabAsync<Transform>(firstLoadPrefabList[i].Name, ResourcePriority.Normal, true, CreateInstance);
        }

        while (_asyncLoadCount > 0) {
            yield return null;
        }
        // Login states are handled only after every first-load prefab has been instantiated and
        // the event is about to fire.
        Singleton<LoginManager>.Instance.OnLoginStateChangedEvent += OnLoginStateChanged;
        _isRegisterLoginState = true;
        
        float startTime = Time.realtimeSinceStartup;
        OnGameLoaded();
        HttpLogMgr.SendLog(2, "OnGameLoaded func end!");

        // Load conversation config first
        yield return StartCoroutine(configMgr.LoadAsync());

        startTime = Time.realtimeSinceStartup;
        LoadFirstLevel();
        // If the scene has this component, initialization waits for it to report success.
        InitScreenResolution init = SceneSingleton<InitScreenResolution>.Instance;
        if (init != null) {
            while (!init.IsSuccess) {
                yield return null;
            }
        }

        HttpLogMgr.SendLog(3, "login sence loadOk!");
        
        LevelLoader levelLoader = Singleton<LevelLoader>.Instance;

        
        if (firstLevel != string.Empty) {
            // Wait for level finish load
            while (!levelLoader.IsFinishAsyncLoading) {
                yield return null;
            }
            if (Global.LOG) {
                Debug.Log(string.Format("Active first level, cur time: {0}", Time.realtimeSinceStartup));
            }
            levelLoader.ActiveLevel();
        }

        OnGameInit();
        
        // These loads start without being awaited.
        Singleton<ConfigManager>.Instance.LoadConversationConfigAsync();
        Singleton<TaskManager>.Instance.LoadTemplateAsync();
        Singleton<PassiveSkillManager>.Instance.LoadTemplateAsync();
        Singleton<BuffManager>.Instance.LoadTemplateAsync();

        yield return new WaitForSeconds(preloadOnGameInitWaitTime);

        // Compares by enum order: only states declared before GameStart trigger the low-priority
        // preload.
        if (Singleton<LoginManager>.Instance.State < LoginState.GameStart)
        {
            // Launch async preload
            for (int i = 0; i < gameStartAsyncPreloadPrefabList.Count; i++)
            {
                resourceMgr.LoadPrefabAsync<Transform>(gameStartAsyncPreloadPrefabList[i].Name, ResourcePriority.Low);
            }
        }
        yield return new WaitForEndOfFrame();
        
        // Begins the game-start preload, capped in its first stage.
        LoadGameStarPrefabs();
    }

    void LoadFirstLevel()
    {
        if (firstLevel != string.Empty) {
            if (Global.LOG) {
                Debug.Log(string.Format("Start load first level, cur time: {0}", Time.realtimeSinceStartup));
            }
            Singleton<LevelLoader>.Instance.LoadLevelAsync(firstLevel, false, true);
        }
    }

    IEnumerator GameStartAsync()
    {
        StartCoroutine(IELoadGameStarPrefabs());
        // Also waits for GameInitEvent to have fired, because this can start from a login state
        // before initialization ends.
        while (!_isGameInit || _asyncGameStarLoadCount > 0) {
            yield return null;
        }
        _gameStartPreloaded = true;

        HttpLogMgr.SendLog(1, "预加载资源结束!");

        // Notice game manager start game
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        Singleton<GameManager>.Instance.OnGameStart(!loginMgr.IsRapidLogin);
        if (loginMgr.IsAutoStartGame) {
            StartFirstLevel();
        }
    }

    /// <summary>
    /// Linear search for the first entry with a matching name; a miss returns an empty-named pair,
    /// which callers treat as not found.
    /// </summary>
    TagNamePair GetPreloadConfigByName(string name)
    {
        int count = firstLoadPrefabList.Count;
        for (int i = 0; i < count; i++) {
            TagNamePair config = firstLoadPrefabList[i];
            if (config.Name == name) {
                return config;
            }
        }

        if (Global.DEBUG) {
            Debug.LogWarning("Failed to find preload config for " + name);
        }
        return new TagNamePair() { tag = string.Empty, Name = string.Empty };
    }

    TagNamePair GetGameStartPreloadListByName(string name)
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        List<TagNamePair> sameStartPreloadList = gameMgr.GameStartPreloadList;
        int count = sameStartPreloadList.Count;
        for (int i = 0; i < count; i++)
        {
            TagNamePair config = sameStartPreloadList[i];
            if (config.Name == name)
            {
                return config;
            }
        }

        if (Global.DEBUG)
        {
            Debug.LogWarning("Failed to find preload config for " + name);
        }
        return new TagNamePair() { tag = string.Empty, Name = string.Empty };
    }

    void CreateGameStartPreloadInstance(UnityEngine.Object prefab, object param = null)
    {
        // Decremented before the lookup, so a loaded prefab whose name is not in the list still
        // counts as done.
        _asyncGameStarLoadCount--;
        string name = prefab.name;
        TagNamePair config = GetGameStartPreloadListByName(name);
        // Instances are matched to config entries by the loaded object's name.
        if (string.IsNullOrEmpty(config.Name))
        {
            return;
        }
        CreateInistance(config);
    }

    void CreateInstance(UnityEngine.Object prefab, object param = null)
    {
        // Same counting rule as CreateGameStartPreloadInstance, for the first-load list and the
        // counter GameInitAsync polls.
        _asyncLoadCount--;
        string name = prefab.name;
        TagNamePair config = GetPreloadConfigByName(name);
        if (config.Name == string.Empty) {
            return;
        }
        CreateInistance(config);
    }

    void CreatePlayerPreloadAsync()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.LoadRandomNameConfigAsync();
    }

    void LoginPreloadAsync()
    {
    }

    /// <summary>
    /// Synchronous counterpart of the first part of GameInitAsync: instantiates each first-load
    /// prefab directly, without async loads.
    /// </summary>
    void GameLoadedPreload()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.Preload(); // Two stage load

        int count = firstLoadPrefabList.Count;
        for (int i = 0; i < count; i++) {
            CreateInistance(firstLoadPrefabList[i]);
        }
    }

    void CreatePlayerPreload()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.LoadRandomNameConfig();
    }

    void LoginPreload()
    {
    }

    void GameInitPreload()
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        configMgr.Load(); // Two stage load
    }

    /// <summary>
    /// Instantiates every game-start prefab and loads templates synchronously.
    /// </summary>
    void GameStartPreload()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        List<TagNamePair> sameStartPreloadList = gameMgr.GameStartPreloadList;
        int count = sameStartPreloadList.Count;
        for (int i = 0; i < count; i++) {
            CreateInistance(sameStartPreloadList[i]);
        }

        Singleton<ConfigManager>.Instance.LoadConversationConfig();
        Singleton<TaskManager>.Instance.LoadTemplate();
        Singleton<PassiveSkillManager>.Instance.LoadTemplate();
        Singleton<BuffManager>.Instance.LoadTemplate();
    }

    /// <summary>
    /// Sends a player who has not finished the first level into it; otherwise starts the main
    /// level.
    /// </summary>
    void StartFirstLevel()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        MissionMgr missionMgr = gameMgr.Mission;
        if (!missionMgr.IsCompleteFirstLevel()) // 有没有完成第一个场景
        {
            HttpLogMgr.SendLog(1, "开始加载第一个战斗场景!");
            ConfigManager configMgr = Singleton<ConfigManager>.Instance;
            // This local firstLevel is a level id, unrelated to the firstLevel scene-name field.
            int firstLevel = configMgr.Scene.GetFirstScene().GetFirstLevel().Id;
            missionMgr.PrepareLevel(firstLevel, LevelDifficulty.Normal);
            StartLevelResult result = missionMgr.StartLevel();
            // A failed start is only logged, and only when Global.DEBUG is set.
            if (result != StartLevelResult.Success && Global.DEBUG) {
                Debug.LogWarning(string.Format("Start level {0} failed {1}!", firstLevel, result));
            }
        } else {
            HttpLogMgr.SendLog(1, "开始加载主场景!");
            LevelManager levelMgr = Singleton<LevelManager>.Instance;
            levelMgr.StartLevel(levelMgr.MainLevel);
        }
    }

    /// <summary>
    /// Notifies GameManager with false, then starts the login level.
    /// </summary>
    void Logout()
    {
        Singleton<GameManager>.Instance.OnGameLogout(false);
        Singleton<LevelManager>.Instance.StartLevel(loginLevel);
    }

    /// <summary>
    /// Instantiates by prefab name through ResourceManager.
    /// </summary>
    static void CreateInistance(TagNamePair preafabConfig)
    {
        Singleton<ResourceManager>.Instance.CreateInstance<Transform>(preafabConfig.Name);
    }
}
