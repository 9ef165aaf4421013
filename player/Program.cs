// The start: does Unity's part and no more. It creates what the first scene holds (GameInitializer
// with its inspector values), gives the Login, Main, story battle and Ichigo trial scenes their screens when the
// game loads them (the scenes are not written, the screens are the game's prefabs), then runs the
// frame loop until the game quits. An optional frame limit (the first argument, or $GAME_MAX_FRAMES) ends the run early.
// The server list comes from $GAME_SERVERLIST_URL; without it the player starts the stand-in game
// server (stubs/GameServer) on this machine and points the game's DebugMode at it.
// With $GAME_UPDATE_FOLDER the stand-in also serves that release as the update's source (DebugMode.updateUrl).
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public static class Program
{
    public static int Main(string[] args)
    {
        string limit = args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAME_MAX_FRAMES");
        int maxFrames = 0;
        if (!string.IsNullOrEmpty(limit) && !int.TryParse(limit, out maxFrames))
        {
            Console.Error.WriteLine("usage: player [max frames]");
            return 2;
        }

        string serverListUrl = Environment.GetEnvironmentVariable("GAME_SERVERLIST_URL");
        GameServer server = null;
        if (string.IsNullOrEmpty(serverListUrl))
        {
            server = GameServer.Start("127.0.0.1", 0, 0);
            serverListUrl = server.ServerListUrl;
            server.SetLoginAnnouncement("Welcome! The stand-in server is open.\nServers 1 and 2 are up.");
            Environment.SetEnvironmentVariable("GAME_HTTP_HOSTS", DOWNLOAD_HOST + "=127.0.0.1:" + server.HttpPort);
        }
        // the update's source: the stand-in serves $GAME_UPDATE_FOLDER's release; the first scene then holds GameSubPackManager
        string updateFolder = Environment.GetEnvironmentVariable("GAME_UPDATE_FOLDER");
        string updateUrl = server != null && !string.IsNullOrEmpty(updateFolder) ? server.ServeUpdate(updateFolder, 0) : null;
        JsonUtility.Save(Global.DEBUG_MODE, new DebugMode { serverlistUrl = serverListUrl, updateUrl = updateUrl });

        SceneManager.sceneLoaded += OnSceneLoaded;
        CreateFirstScene();
        if (updateUrl != null)
        {
            new GameObject("GameSubPackManager").AddComponent<GameSubPackManager>(); // holds GameInitializer back until the update is done
        }
        if (server != null)
        {
            server.SetAppLink(AppConst.LocalAppVersion, false, string.Empty, string.Empty); // no update out for this version (as the update set it)
        }
        Stopwatch clock = Stopwatch.StartNew();
        for (int frame = 0; !Application.isQuitting && (maxFrames <= 0 || frame < maxFrames); frame++)
        {
            PlayerLoop.Update();
            // frames at the frame rate, as the game runs on a device
            int wait = (int)((frame + 1) * PlayerLoop.FrameStep * 1000 - clock.ElapsedMilliseconds);
            if (wait > 0)
            {
                Thread.Sleep(wait);
            }
        }
        if (server != null)
        {
            server.Stop();
        }
        return 0;
    }

    /// <summary>The game's fixed download host (LoginManager's announcement and links), which the engine stand-in's
    /// $GAME_HTTP_HOSTS sends to the stand-in server.</summary>
    public const string DOWNLOAD_HOST = "www.downloads.example";

    /// <summary>The first scene: the screen resolution setter and GameInitializer with its inspector values.</summary>
    public static GameInitializer CreateFirstScene()
    {
        new GameObject("InitScreenResolution").AddComponent<InitScreenResolution>();
        GameObject go = new GameObject("GameInitializer");
        go.SetActive(false);
        GameInitializer init = go.AddComponent<GameInitializer>();
        init.firstLevel = "Login";
        init.loginLevel = "Login";
        init.preloadOnGameInitWaitTime = 5;
        init.isLoadAllOnInit = false;
        init.allowDebugging = true;
        // the managers' prefabs, created before the game goes on (and the skins' attached effects, ActorAttachEffectConfig)
        init.firstLoadPrefabList = new List<TagNamePair>();
        foreach (string name in new[] { "LevelLoader", "LevelManager", "UIManager", "LoginManager", "AlertMgr",
            "MemoryManager", "MemoryOptimizeManager", "AtlasUnloaderManager", "NotificationManager", "ReYunMananger", "AppleStoreManager",
            "ActorAttachEffectConfig" })
        {
            init.firstLoadPrefabList.Add(new TagNamePair { tag = "Untagged", Name = name });
        }
        init.gameStartAsyncPreloadPrefabList = new List<TagNamePair>();
        go.AddComponent<QuitGameUtil>(); // the back key's quit confirmation, kept with GameInitializer through the scenes
        go.SetActive(true);
        return init;
    }

    public static void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (GameObject.Find(SHARED_ROOT) == null)
        {
            CreateSharedScreens(); // before the scene's own screens, whose first alerts they show
        }
        if (scene.name == "Login")
        {
            CreateLoginScene();
            return;
        }
        Transform shared = GameObject.Find(SHARED_ROOT).transform;
        if (shared.GetComponentInChildren<CheatDetectedPanel>(true) == null)
        {
            Create<CheatDetectedPanel>(shared); // opens when the anti-cheat detects a cheat (its manager comes with the game's start)
            FightAbilityTextRoll roll = Create<AttributeChangedBubble>(shared).fightAbilityTextRoll; // the floating power change and exchange results
            roll.hide.tweenTarget = roll.show.gameObject; // the roll's hide tween hides what its show tween shows
        }
        if (scene.name == levelMgr.MainLevel)
        {
            CreateMainScene();
        }
        else if (scene.name == TrialMgr.TRIAL_LEVEL)
        {
            CreateIchigoTrialScene(); // no battle: the trial's balls, the player's character and the score's HUD
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.Mission)
        {
            CreateMissionScene();
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.Arena)
        {
            Transform hud = CreateMissionScene().transform.parent;
            Create<ArenaWinController>(hud); // the battle HUD with the arena's settlement
            Create<MultipleBattleHudManager>(hud); // and the PvP HUD: the "opponent changed" notice
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.Escort)
        {
            Create<EscortWinController>(CreateMissionScene().transform.parent); // the battle HUD with the robbery's settlement
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.WorldBoos)
        {
            CreateMissionScene(); // the battle HUD (no settlement: WorldBossMgr goes back to Main); the boss's spawner and WorldBossSyncManager are the level's objects
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.GangActivity)
        {
            Create<GangActivityFinishedController>(CreateMissionScene().transform.parent); // the battle HUD with the gang activity's settlement
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.TopArena)
        {
            Create<TopArenaWinController>(CreateMissionScene().transform.parent); // the battle HUD with the top arena's settlement
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.LimitArena)
        {
            Create<LimitArenaWinController>(CreateMissionScene().transform.parent);
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.Warriors)
        {
            Create<WarriorsWinController>(CreateMissionScene().transform.parent);
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.Butterfly)
        {
            Transform hud = CreateMissionScene().transform.parent;
            Create<ButterflyWinController>(hud);
            Create<MultipleBattleHudManager>(hud);
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.Destiny)
        {
            Create<DestinyWinController>(CreateMissionScene().transform.parent); // the battle HUD with the destiny's settlement
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.MemoryRoad)
        {
            Create<MemoryRoadWinController>(CreateMissionScene().transform.parent); // the battle HUD with the memory road's settlement
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.Unlimit)
        {
            Create<UnlimitWinController>(CreateMissionScene().transform.parent); // the battle HUD with the unlimit's settlement
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.AdvanceTrial)
        {
            // the battle HUD; the advance trial has no settlement of its own: once the server has recorded the fight (the times
            // left change), the HUD's settlement shows its buttons, whose OK returns to the advance trial as the other modes' do
            MissionWinController settlement = CreateMissionScene().transform.parent.GetComponentInChildren<MissionWinController>(true);
            AdvanceTrialMgr trial = Singleton<GameManager>.Instance.AdvanceTrialMgr;
            Callback onRecorded = null;
            onRecorded = () =>
            {
                trial.LeftFightTimesChangedEvent -= onRecorded;
                if (settlement != null)
                {
                    settlement.GetComponent<OpenClosePanel>().OpenPanel();
                    settlement.buttonAreaPanel.SetButtons(false, true, SystemType.AdvanceTrial);
                    settlement.buttonAreaPanel.OpenClosePanel.OpenPanel();
                }
            };
            trial.LeftFightTimesChangedEvent += onRecorded;
        }
        else if (Singleton<GameManager>.Instance.Battle.CurBattleSystemType == BattleSystemType.SoulTrial)
        {
            Create<SoulTrialWinController>(CreateMissionScene().transform.parent); // the battle HUD with the soul trial's settlement
        }
    }

    public const string SHARED_ROOT = "UI Root Shared";

    /// <summary>The screens that every scene shares: the alert message box, found by UIManager under its panel type,
    /// what opens the server announcements when the Main level first starts and the reconnect panel.</summary>
    public static AlertMessage CreateSharedScreens()
    {
        GameObject root = new GameObject(SHARED_ROOT);
        root.SetActive(false);
        UnityEngine.Object.DontDestroyOnLoad(root);
        AlertMessage alert = Create<AlertMessage>(root.transform);
        alert.GetComponent<OpenClosePanel>().panelType = PanelType.AlertMessage;
        root.AddComponent<ServerAnnouncePanelControl>();
        Create<ReconnectPanel>(root.transform); // opens when the connection drops; its button reconnects
        Create<LockMsgPanel>(root.transform); // the waiting mask while a request is out
        root.SetActive(true);
        return alert;
    }

    /// <summary>The Main scene: its resource config (the characters' art), scene manager and the players' actors in it,
    /// the system panels' manager (MainSceneUIManager, its systems in its prefab data), HUD root, the player's head
    /// (MainPlayerInfo), the system buttons (one a system, in SystemGridPanel's grid), the rolling announcement and the
    /// main panel with its chat preview.</summary>
    public static MainScenePanel CreateMainScene()
    {
        Create<CharacterResourceConfig>(null);
        Create<MainSceneManager>(null);
        Create<MainSceneActorUtil>(null);
        Create<EscortScene>(null); // the escort road: the carts on it while the escort panel is open
        Create<CharacterPreviewManager>(null); // the stage where the knife and Shuluoling panels show the character
        MainSceneUIManager systems = Create<MainSceneUIManager>(null);
        GameObject root = new GameObject("UI Root Main");
        root.SetActive(false);
        Create<MainSceneHUDRoot>(root.transform);
        GameObject uiCamera = new GameObject("Camera", typeof(Camera)); // the UI root's camera, which the Shuluoling search finds by tag and layer
        uiCamera.tag = "UICamera";
        uiCamera.layer = LayerMask.NameToLayer("NGUI");
        uiCamera.transform.SetParent(root.transform);
        MainPlayerInfo head = Create<MainPlayerInfo>(root.transform);
        GameObject headIcon = new GameObject("Head"); // the head's Facebook button, which MainPlayerInfo finds by path
        headIcon.transform.SetParent(head.transform);
        new GameObject("FaceBookUrl", typeof(UIButton)).transform.SetParent(headIcon.transform);
        SystemGridPanel grid = Create<SystemGridPanel>(root.transform);
        grid.gameObject.AddComponent<OpenClosePanel>().isInitialOpened = true;
        foreach (SystemItem item in systems.systemList)
        {
            // the activities have one button an entrance
            foreach (CampEntranceType entrance in item.systemType == SystemType.Camp ? (CampEntranceType[])System.Enum.GetValues(typeof(CampEntranceType)) : new[] { CampEntranceType.None })
            {
                GameObject button = new GameObject(item.systemType + (entrance == CampEntranceType.None ? "" : entrance.ToString()), typeof(UIButton));
                button.transform.SetParent(grid.systemGrid.transform);
                SystemButton systemButton = button.AddComponent<SystemButton>();
                systemButton.systemType = item.systemType;
                systemButton.campEntranceType = entrance;
            }
        }
        Create<AnnounceRollingPanel>(root.transform);
        if (UnityEngine.Object.FindObjectOfType<GameSubPackManager>() != null)
        {
            Create<ResourceUpdateIcon>(root.transform); // the update's icon, which opens the update panel
        }
        MainScenePanel main = Create<MainScenePanel>(root.transform);
        main.GetComponent<OpenClosePanel>().isInitialOpened = true;
        main.GetComponent<OpenClosePanel>().OnOpenFinishedEvent += () => UnityEngine.Debug.Log("MainScenePanel opened");
        MainSceneChatPreview chatPreview = Create<MainSceneChatPreview>(main.transform); // the main panel's chat view: the last chat lines rolling
        chatPreview.labelPoolRewardInfo.gameObject.AddComponent<UILabelEmoji>();
        Bind(ref main.chatView, chatPreview.gameObject.AddComponent<OpenClosePanel>());
        Create<TimeLimitBuffPanel>(main.transform); // the time-limited buffs running, and the hot spring's buffs
        Create<SpringBuffPanel>(main.transform);
        Create<MainSceneBubble>(root.transform).SetBubbleInfo(SystemType.HotSpring, new GameObject("HotSpring").transform, Vector3.zero); // the bubble over the scene's hot spring
        root.SetActive(true);
        return main;
    }

    /// <summary>A story level: the characters' art (resource config), the spawn manager, the level's own objects (spawners,
    /// finish conditions) and battle HUD: the pause button, the auto battle switch, the pause panel and the win/lose settlement.</summary>
    public static ScenePause CreateMissionScene()
    {
        Create<CharacterResourceConfig>(null);
        if (UnityEngine.Object.FindObjectOfType<SpawnManager>() == null)
        {
            Create<SpawnManager>(null);
        }
        if (UnityEngine.Object.FindObjectOfType<BattleStatisticsManager>() == null)
        {
            Create<BattleStatisticsManager>(null);
        }
        if (!CreateLevelObjects(Singleton<LevelManager>.Instance.CurLevel))
        {
            Create<LevelFinishConditions>(null);
        }
        GameObject root = new GameObject("UI Root Battle");
        root.SetActive(false);
        ScenePause pause = Create<ScenePause>(root.transform);
        pause.isOpenPausePanel = true;
        Create<AutoBattlePanel>(root.transform);
        LevelPausePanel pausePanel = Create<LevelPausePanel>(root.transform);
        MissionWinController settlement = Create<MissionWinController>(root.transform);
        Create<DamageStatisticsPanel>(root.transform); // the settlement's damage statistics
        // the three stars a level gives, in the pause panel and the settlement's stars panel
        StarsPanel stars = settlement.starsPanel;
        stars.starTweens = new UIPlayTween[LEVEL_STARS];
        stars.starDesLabels = new UILabel[LEVEL_STARS];
        stars.grayStars = new UISprite[LEVEL_STARS];
        for (int i = 0; i < LEVEL_STARS; i++)
        {
            pausePanel.starList.Add(CreateChild<UISprite>(pausePanel.transform, "Star" + i));
            pausePanel.starDesList.Add(CreateChild<UILabel>(pausePanel.transform, "StarDes" + i));
            stars.starTweens[i] = CreateChild<UIPlayTween>(stars.transform, "StarTween" + i);
            stars.starDesLabels[i] = CreateChild<UILabel>(stars.transform, "StarDes" + i);
            stars.grayStars[i] = CreateChild<UISprite>(stars.transform, "GrayStar" + i);
        }
        root.SetActive(true);
        return pause;
    }

    /// <summary>The Ichigo trial's level: the characters' art, the spawn manager, the level's own objects (the player's spawner,
    /// IchigoTrialBallManager with its roads and heights, the balls' prefabs) and, under the UI group IchigoTrial's root,
    /// IchigoTrialPanel showing the score, the time left and the Ichigo currency.</summary>
    public static IchigoTrialPanel CreateIchigoTrialScene()
    {
        Create<CharacterResourceConfig>(null);
        if (UnityEngine.Object.FindObjectOfType<SpawnManager>() == null)
        {
            Create<SpawnManager>(null);
        }
        CreateLevelObjects(TrialMgr.TRIAL_LEVEL);
        GameObject root = new GameObject("UI Root Battle IchigoTrial");
        root.SetActive(false);
        IchigoTrialPanel hud = Create<IchigoTrialPanel>(root.transform);
        hud.GetComponent<OpenClosePanel>().isInitialOpened = true;
        root.SetActive(true);
        return hud;
    }

    /// <summary>A level's own objects as its scene holds them, from src/Resources/Prefabs/&lt;level&gt;.json: each object's name, parent,
    /// position and, under a component's type name, that component's inspector values. False when the level has no such data.</summary>
    static bool CreateLevelObjects(string level)
    {
        TextAsset data = Resources.Load<TextAsset>("Prefabs/" + level);
        if (data == null)
        {
            return false;
        }
        GameObject root = new GameObject(level);
        root.SetActive(false);
        Dictionary<string, Transform> objects = new Dictionary<string, Transform>();
        foreach (JObject item in JObject.Parse(data.text)["objects"])
        {
            GameObject go = new GameObject((string)item["name"]);
            string parent = (string)item["parent"];
            go.transform.SetParent(parent != null ? objects[parent] : root.transform);
            if (item["position"] != null)
            {
                go.transform.position = item["position"].ToObject<Vector3>();
            }
            foreach (JProperty component in item.Properties())
            {
                Type type = Type.GetType(component.Name + ", Assembly-CSharp");
                if (type != null && typeof(Component).IsAssignableFrom(type))
                {
                    JsonConvert.PopulateObject(component.Value.ToString(), go.AddComponent(type));
                }
            }
            objects[go.name] = go.transform;
        }
        root.SetActive(true);
        return true;
    }

    /// <summary>The Login scene: LoginMainPanel with the login, server list, create character and announcement screens, bound to each other.</summary>
    public static LoginPanel CreateLoginScene()
    {
        GameObject root = new GameObject("UI Root Login");
        root.SetActive(false);
        LoginMainPanel main = Create<LoginMainPanel>(root.transform);
        LoginPanel login = Create<LoginPanel>(main.transform);
        ServerListPanel servers = Create<ServerListPanel>(main.transform);
        CreateCharacterPanel creator = Create<CreateCharacterPanel>(main.transform);
        LoginAnnouncementPanel announcement = Create<LoginAnnouncementPanel>(main.transform);
        announcement.GetComponent<OpenClosePanel>().OnOpenFinishedEvent += () => UnityEngine.Debug.Log("LoginAnnouncementPanel opened: " + Singleton<LoginManager>.Instance.Announcement);
        login.GetComponent<OpenClosePanel>().isInitialOpened = true;
        login.GetComponent<OpenClosePanel>().OnOpenFinishedEvent += () => UnityEngine.Debug.Log("LoginPanel opened");
        Bind(ref main.loginPanel, login.GetComponent<OpenClosePanel>());
        Bind(ref main.serverPanel, servers.GetComponent<OpenClosePanel>());
        Bind(ref main.createCharacterPanel, creator.GetComponent<OpenClosePanel>());
        Bind(ref login.loginMainPanel, main);
        Bind(ref servers.loginPanelManager, main);
        Bind(ref creator.loginPanelManager, main);
        foreach (ServerGroupItem group in new[] { servers.recommendServerGroup, servers.templateServerGroup })
        {
            Bind(ref group.toggle, group.gameObject.AddComponent<UIToggle>()); // a group's toggle is on the group, as the list reads it
        }
        servers.normalServerStateIco = "server_normal"; // the server state icons' sprite names
        servers.busyServerStateIco = "server_busy";
        servers.stopServerStateIco = "server_stop";
        root.SetActive(true);
        return login;
    }

    const int LEVEL_STARS = 3;

    static T CreateChild<T>(Transform parent, string name) where T : Component
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent);
        return go.AddComponent<T>();
    }

    static T Create<T>(Transform parent) where T : Component
    {
        T instance = UnityEngine.Object.Instantiate(Resources.Load<T>(typeof(T).Name), parent);
        instance.name = typeof(T).Name;
        return instance;
    }

    // points a field at the scene's object in place of the blank one the prefab came with
    static void Bind<T>(ref T field, T target) where T : Component
    {
        if (field != null && field != target)
        {
            UnityEngine.Object.DestroyImmediate(field.gameObject);
        }
        field = target;
    }
}
