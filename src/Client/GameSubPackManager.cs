/*
 * Bootstraps the client and manages its subpackage updates. Awake sets up debug mode, the platform
 * SDK, the obscured-type keys and the channel and language globals, then configures the update
 * pipeline and starts a coroutine that shows the updating UI and asks GameUpdateManager to update
 * the subpackage folders the cached player level needs. When that startup update succeeds, each
 * managed dll's resolved path is written to a .cfg file and compared with its .cfg.ld record to
 * decide between restarting and activating GameInitializer. After the game initializes, main-level
 * starts and level-ups compare _updateSuccessSub with the folders the current level requires and
 * start a forced or background in-game update. Server messages drive the reward for a completed
 * update.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using System.Text.RegularExpressions;
using CodeStage.AntiCheat.ObscuredTypes;
using DG.Tweening;
using GameUpdate;
using UnityEngine;
using Newtonsoft.Json;
using Object = UnityEngine.Object;

/// <summary>
/// 游戏子包管理器
/// </summary>
public class GameSubPackManager : Singleton<GameSubPackManager>
{
    /// <summary>
    /// Fixed key for ObscuredString, while the float and int keys are randomized on each launch in
    /// InitOtherConfig.
    /// </summary>
    private const string CRYPTO_KEY = "35618";

    /// <summary>
    /// Raised with _isForceUpdate when an in-game update begins downloading, fails, or is promoted
    /// to forced by ContinueForceUpdate.
    /// </summary>
    public event Callback<bool> OnStartUpdateEvent;
    /// <summary>
    /// Raised after each server reply that changes _hasReward or _rewardList.
    /// </summary>
    public event Callback OnRewardStateEvent;
    /// <summary>
    /// Raised only when the server confirms a successful claim, before OnRewardStateEvent.
    /// </summary>
    public event Callback OnReceiveRewardEvent;
    /// <summary>
    /// Raised when an in-game update finishes with Success.
    /// </summary>
    public event Callback OnRewardNoticeEvent;
    /// <summary>
    /// Raised from OnSubSuccess during in-game updates with whether every subpackage required at
    /// the current level has finished.
    /// </summary>
    public event Callback<bool> OnContinueGameEvent;

    public bool isAutoGame;
    /// <summary>
    /// Awake resets this to false before InitUpdateConfig and StartGameUpdate read it, so a
    /// serialized true is overridden; when true, both return early and OnDestroy skips the
    /// ResourceUpdateManager unsubscription.
    /// </summary>
    public bool disableUpdate = false;
    public int AppVersion = -1;
    public string gameVersionURL;
    public string country;
    public string[] downloadURL;
    public string payTypeURL;
    public string gameAlias = "sshg";
    public bool isObb = false;

    [SerializeField]
    private ChanelFlag chFlag;

    [SerializeField]
    private ChanelResource chResource;
    public string[] downloadUrlIOS;
    /// <summary>
    /// Filled by InitUpdateConfig with only the https entries of downloadURL; left empty when
    /// updates are disabled.
    /// </summary>
    private string[] _androidUrl = new string[] { };
    
    /// <summary>
    /// The enum member name, which InitOtherConfig checks against the language suffix.
    /// </summary>
    public string ChFlag
    {
        get { return chFlag.ToString(); }
    }

    public ChanelResource ChResource
    {
        get { return chResource; }
    }

    /// <summary>
    /// Maps the resource channel to the suffix inserted after "prefabs" in bundle paths and stored
    /// in Global.LANGUAGE_VERSION; the base Prefabs value and any unlisted value give an empty
    /// suffix.
    /// </summary>
    public string GetLanguageVersion()
    {
        string prefabsLanguage = string.Empty;
        switch (ChResource)
        {
            case ChanelResource.Prefabs:
                prefabsLanguage = string.Empty;
                break;
            case ChanelResource.Prefabs_Deutschlan:
                prefabsLanguage = "_Deutschlan";
                break;
            case ChanelResource.Prefabs_EN:
                prefabsLanguage = "_EN";
                break;
            case ChanelResource.Prefabs_French:
                prefabsLanguage = "_French";
                break;
            case ChanelResource.Prefabs_Russian:
                prefabsLanguage = "_Russian";
                break;
            case ChanelResource.Prefabs_TaiWan:
                prefabsLanguage = "_TaiWan";
                break;
            case ChanelResource.Prefabs_Thai:
                prefabsLanguage = "_Thai";
                break;
            case ChanelResource.Prefabs_Korean:
                prefabsLanguage  = "_Korean";
                break;

            default:
                prefabsLanguage = string.Empty;
                break;
        }
        return prefabsLanguage;
    }

    /// <summary>
    /// Rotating index into DownloadURL, kept across calls.
    /// </summary>
    private int _curDownloadUrlId = 0;
    /// <summary>
    /// Returns the URLs in rotation: with two URLs, successive calls read index 0, then 1, then the
    /// index reaches 2 and wraps to 0. Because DownloadURL always has at least one element, the
    /// read never goes out of range.
    /// </summary>
    public string GetNextDownloadURL()
    {
        string[] downlaodURl = DownloadURL;

        if (_curDownloadUrlId >= downlaodURl.Length)
        {
            _curDownloadUrlId = 0;
        }
        string url = downlaodURl[_curDownloadUrlId];
        ++_curDownloadUrlId;
        return url;
    }
    private void InitOtherConfig()
    {
        // Only the presence of the cached DebugMode file matters here; its contents are not read.
        DebugMode debugModeConfig = JsonUtility.Load<DebugMode>("Cache/DebugMode");//获取debug配置文件
        if (debugModeConfig != null)//debug处于开启状态
        {
            DebugMode.EnableDebug();//开启debug模式
        }
        Global.AUTO_GAME = isAutoGame;
        PlatformUtil.InitSDK();

        payTypeURL = "http://www.gameportal.example/sshg/android_beiyong10/rechargestatusmanage.txt";
        PlatformUtil.SetPayTypeURL(payTypeURL);
        // Seeding from the current ticks, truncated to int, makes the crypto key below differ
        // between launches.
        UnityEngine.Random.InitState((int)DateTime.Now.Ticks);

        // Unity's integer Range excludes the maximum, so the key lies in [-999999, 999998]; the
        // float and int types share it.
        int cryptoKey = UnityEngine.Random.Range(-999999, 999999);
        ObscuredFloat.SetNewCryptoKey(cryptoKey);
        ObscuredInt.SetNewCryptoKey(cryptoKey);
        ObscuredString.SetNewCryptoKey(CRYPTO_KEY);

        string chFlag = ChFlag;
        string languageVersion = GetLanguageVersion();

        // A language build needs a channel flag whose name contains its suffix: with ChResource
        // Prefabs_EN the flag name must contain "_EN". The base build must use hg. A mismatch only
        // logs an error, and startup goes on.
        if (languageVersion != string.Empty)
        {
            if (!chFlag.Contains(languageVersion))
            {
                Debug.LogErrorFormat("chFlag:{0} not matching languageVersion:{1}", chFlag, languageVersion);
            }
        }

        else
        {
            if ((this.chFlag != ChanelFlag.hg))
            {
                Debug.LogErrorFormat("chFlag:{0} not matching languageVersion:{1}", chFlag, languageVersion);
            }
        }
        Global.LANGUAGE_VERSION = GetLanguageVersion();
        Global.CHANNEL_FLAG = chFlag;
        Global.isEnableAtlasUnloader = true;
    }

    /// <summary>
    /// The order matters: InitOtherConfig sets Global.LANGUAGE_VERSION, which LoadUpdatePanelAsync
    /// reads to build bundle paths. InitUpdateConfig creates _config before the update coroutine
    /// passes it to GameUpdateManager.
    /// </summary>
    protected override void Awake()
    {
        disableUpdate = false;
        InitOtherConfig();
        InitUpdateConfig();
        StartGameUpdate();
        base.Awake();
    }

    /// <summary>
    /// Detaches the handlers this class attached. The login and attribute handlers are removed only
    /// when their flags show they were registered, and the resource update handlers only when
    /// updates were enabled.
    /// </summary>
    protected override void OnDestroy()
    {
        GameInitializer gameInitlzer = Singleton<GameInitializer>.Instance;
        if (gameInitlzer != null)
        {
            gameInitlzer.GameLoadedEvent -= OnGameLoaded;
            gameInitlzer.GameInitEvent -= OnGameInit;
        }

        if (_isRegistLoginState && Singleton<LoginManager>.Instance != null)
        {
            Singleton<LoginManager>.Instance.OnLoginStateChangedEvent -= OnLoginStateChanged;
            _isRegistLoginState = false;
        }

        if (_isRegister)
        {
            GameManager gameManager = Singleton<GameManager>.Instance;
            if (gameManager != null)
            {
                gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            }
            _isRegister = false;
        }

        if (!disableUpdate)
        {
            ResourceUpdateManager updateResMgr = Singleton<ResourceUpdateManager>.Instance;
            if (updateResMgr != null)
            {
                updateResMgr.OnResourUpdateStateChangedEvent -= OnResourUpdateStateChanged;
                updateResMgr.OnSubSuccessEvent -= OnSubSuccess;
            }
        }

        base.OnDestroy();
    }

    /// <summary>
    /// Never returns an empty array: with no https URLs it yields one empty string, so
    /// GetNextDownloadURL and AppConst.ResourceUrl always have an element.
    /// </summary>
    public string[] DownloadURL
    {
        get
        {
            string[] urls = _androidUrl;
            if (urls.Length == 0)
            {
                urls = new string[] { string.Empty };
            }
            return urls;
        }
    }

    /// <summary>
    /// Turns false when a subpackage required by the player's level has not finished; set in
    /// OnSubSuccess and OnPlayerAttributeChanged.
    /// </summary>
    private bool _continueGame = true;
    public bool ContinueGame
    {
        get { return _continueGame; }
    }

    /// <summary>
    /// Set only when an in-game update finishes with Success; gates ReqReward and stops
    /// OnPlayerAttributeChanged from rechecking.
    /// </summary>
    private bool _allResourceUpdateSuccessed = false;
    public bool AllResourceUpdateSuccessed
    {
        get { return _allResourceUpdateSuccessed; }
    }

    /// <summary>
    /// Taken from the server's init message, and cleared when a claim succeeds or is reported as
    /// already taken.
    /// </summary>
    private bool _hasReward = false;
    public bool HasReward
    {
        get { return _hasReward; }
    }

    private List<ItemInfo> _rewardList = new List<ItemInfo>();
    public List<ItemInfo> RewardList
    {
        get { return _rewardList; }
    }

    /// <summary>
    /// True for ForceUpdate and ContinueForceUpdate, false for BackgroundUpdate; decides whether
    /// ResourceUpdatePanel opens when downloading starts.
    /// </summary>
    private bool _isForceUpdate = false;
    public bool IsForceUpdate
    {
        get { return _isForceUpdate; }
    }

    private LhslGameUpdateConfig _config;
    private bool _isUpdatingPanelLoaded = false;

    private void InitUpdateConfig()
    {
        if (disableUpdate)
        {
            if (Global.LOG) Debug.Log("Game update is disabled.");
            return;
        }
        downloadURL = new string[]
        {
            "https://cdn.gameportal.example/cdn/h5ss/hg_android_lhsl/",
            "https://cdn.gameportal.example/cdn/h5ss/hg_android_lhsl/"
        };

        // regex.Match(url).ToString() is the matched text, which is empty when there is no match,
        // so only URLs that begin with "https" are kept and any other entry is dropped.
        Regex regex = new Regex("^https.*");
        List<string> listAndroidUrl = new List<string>();
        for (int i = 0; i < downloadURL.Length; ++i)
        {
            string url = downloadURL[i];
            if (!string.IsNullOrEmpty(regex.Match(url).ToString()))
            {
                listAndroidUrl.Add(url);
            }
        }
        _androidUrl = listAndroidUrl.ToArray();
        // Selects the startup branch of OnResourUpdateStateChanged until StartUpdate sets this to
        // true.
        _isInternalUpdate = false;

        GameInitializer gameInitlzer = Singleton<GameInitializer>.Instance;
        gameInitlzer.GameLoadedEvent += OnGameLoaded;
        gameInitlzer.GameInitEvent += OnGameInit;
        // Keeps the game from initializing until StartGame reactivates this object after the
        // startup update.
        gameInitlzer.gameObject.SetActive(false);

        Singleton<ResourceUpdateManager>.Instance.OnResourUpdateStateChangedEvent += OnResourUpdateStateChanged;
        Singleton<ResourceUpdateManager>.Instance.OnSubSuccessEvent += OnSubSuccess;

        AppConst.IsDisableUpdate = disableUpdate;
        AppConst.Channel = PlatformUtil.GetChannelLabel();
        AppConst.Country = "HG";
        AppConst.ResourceUrl = DownloadURL;
        AppConst.GameVersionUrl = "http://www.gameportal.example/interface/getChannelCache";
        // These globals are set before LhslGameUpdateConfig is created, initialized and has its
        // package folders created.
        AppConst.LocalAppVersion = 10;
        AppConst.isObb = isObb;
        AppConst.GAME_ALIAS = "sshg";
        _config = new LhslGameUpdateConfig();
        _config.InitConfig();
        _config.CreateAllPackageFolder();

        Global.isEnableAtlasUnloader = true;
    }

    public void StartGameUpdate()
    {
        if (disableUpdate)
        {
            if (Global.LOG) Debug.Log("Game update is disabled.");
            return;
        }

        StartCoroutine(UpdateGame());
    }

    /// <summary>
    /// Initializes GameUpdateManager with _config and begins loading the updating UI without
    /// waiting for it. It then yields a frame at a time until screen resolution setup reports
    /// success; that wait is skipped when no such instance exists. Finally it starts the update,
    /// limited to the required folders.
    /// </summary>
    private IEnumerator UpdateGame()
    {
        Singleton<GameUpdateManager>.Instance.Init(_config);
        LoadUpdatePanelAsync();

        InitScreenResolution initScreenRes = SceneSingleton<InitScreenResolution>.Instance;
        if (initScreenRes != null)
        {
            while (!initScreenRes.IsSuccess)
            {
                yield return null;
            }
        }

        Singleton<GameUpdateManager>.Instance.StartGameUpdate(GetUpdateWhiteFolder());

    }
    /// <summary>
    /// Returns the first subIndex + 1 subpackage directories. With cached thresholds [1, 10, 30]
    /// and a max level of 15, subIndex is 1, so folders 0 and 1 are returned. SubpackagesDirectorys
    /// must hold at least subIndex + 1 entries.
    /// </summary>
    private string[] GetUpdateWhiteFolder()
    {
        int playerLevel = Singleton<GameLogCacheManager>.Instance.GetPlayerMaxLevel();
        int subIndex = GetSubMaxIndex(playerLevel);
        string[] folders = new string[subIndex + 1];
        for (int i = 0; i <= subIndex; ++i)
        {
            folders[i] = _config.SubpackagesDirectorys[i];
        }
        return folders;
    }

    /// <summary>
    /// Handles two phases. In the in-game phase, the start of downloading notifies listeners and
    /// opens the panel only for forced updates. A failure notifies listeners and, for network
    /// results while the panel is closed, starts a retry timer. Success records completion and
    /// cancels the timer. In the startup phase only a successful finish is acted on.
    /// </summary>
    private void OnResourUpdateStateChanged(ResourceUpdateState state)
    {
        ResourceUpdateManager updateManager = Singleton<ResourceUpdateManager>.Instance;
        if (_isInternalUpdate)
        {
            if (state == ResourceUpdateState.Updating)
            {
                if (updateManager.NeedUpdateCount > 0)
                {
                    if (_isForceUpdate)
                    {
                        Singleton<UIManager>.Instance.OpenPanel(PanelType.ResourceUpdatePanel);
                    }

                    if (OnStartUpdateEvent != null)
                    {
                        OnStartUpdateEvent(_isForceUpdate);
                    }

                }
            }
            else if (state == ResourceUpdateState.Finished)
            {
                ResourceUpdateResult updateResult = updateManager.UpdateResult;
                if (updateResult != ResourceUpdateResult.Success)
                {
                    if (OnStartUpdateEvent != null)
                    {
                        OnStartUpdateEvent(_isForceUpdate);
                    }

                    if (updateResult == ResourceUpdateResult.NetworkOnlyReachableViaWWAN || updateResult == ResourceUpdateResult.NetworkNotReachable)
                    {
                        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
                        {
                            // The old timer is cancelled before a new one is added, so only one
                            // CheckUpdateResult timer runs.
                            if (_timer != null)
                            {
                                _timer.Cancel();
                                _timer = null;
                                _timer = Singleton<TimerEventMgr>.Instance.Add(2, CheckUpdateResult, 0, 2, TimeType.Unscaled);

                            }
                            else
                            {
                                _timer = Singleton<TimerEventMgr>.Instance.Add(2, CheckUpdateResult, 0, 2, TimeType.Unscaled);
                            }
                        }
                    }
                }
                else
                {
                    _allResourceUpdateSuccessed = true;
                    if (_timer != null)
                    {
                        _timer.Cancel();
                        _timer = null;
                    }

                    if (OnRewardNoticeEvent != null)
                    {
                        OnRewardNoticeEvent();
                    }
                }
            }
        }
        else
        {
            if (state == ResourceUpdateState.Finished)
            {
                ResourceUpdateResult updateResult = updateManager.UpdateResult;
                if (updateResult == ResourceUpdateResult.Success)
                {
                    // The updating UI's bundle paths are saved, then a .cfg file is written for
                    // each of the three assemblies. The game restarts if any .cfg.ld record shows
                    // a different loaded dll. If Assembly-CSharp has no .cfg.ld, a warning is
                    // logged and handled by OnCfgLDNotFund; otherwise the game starts.
                    SaveUpdatingUI();
                    var gameUpdateInstance = Singleton<GameUpdateManager>.Instance;
                    SaveCfgOnUpdateOk("Assembly-CSharp.dll");
                    SaveCfgOnUpdateOk("Assembly-CSharp-firstpass.dll");
                    SaveCfgOnUpdateOk("Assembly-UnityScript.dll");
                    // The || stops at the first dll that needs a restart, so later dlls are not
                    // checked.
                    if (CheckNeedReStart("Assembly-CSharp.dll") ||
                        CheckNeedReStart("Assembly-CSharp-firstpass.dll") ||
                        CheckNeedReStart("Assembly-UnityScript.dll"))
                    {
                        gameUpdateInstance.ResetartGame();
                    }
                    else if (!IsCfgLDExist("Assembly-CSharp.dll"))
                    {
                        string savePath = Application.persistentDataPath;
                        string msg = $"CfgLDnotFound:{savePath}";
                        HttpLogMgr.SendLog((int)LogType.Warning, msg);
                        gameUpdateInstance.OnCfgLDNotFund();
                    }
                    else
                    {
                        StartGame();
                    }
                }

            }
        }
    }

    /// <summary>
    /// Records each finished subpackage once, ignoring repeats. In the in-game phase it recomputes
    /// whether every subpackage up to the level's index has finished; this loop does not break
    /// early but gives the same result as the one in OnPlayerAttributeChanged.
    /// </summary>
    private void OnSubSuccess(string subName, bool isDownload)
    {
        if (!_updateSuccessSub.Contains(subName))
        {
            _updateSuccessSub.Add(subName);
        }

        if (_isInternalUpdate)
        {
            int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
            int subIndex = GetSubMaxIndex(playerLevel);
            bool continueGame = true;
            for (int i = 0; i <= subIndex; ++i)
            {
                string subPackName = _config.SubpackagesDirectorys[i];
                if (!_updateSuccessSub.Contains(subPackName))
                {
                    continueGame = false;
                }
            }


            _continueGame = continueGame;
            if (OnContinueGameEvent != null)
            {
                OnContinueGameEvent(_continueGame);
            }
        }
    }

    /// <summary>
    /// Unloads the update-phase asset bundles, reactivates the GameInitializer that
    /// InitUpdateConfig deactivated, then collects memory.
    /// </summary>
    public static void StartGame()
    {

        Singleton<ResourceUpdateManager>.Instance.UnloadAssetBundle();
        GameInitializer gameInitlzer = Singleton<GameInitializer>.Instance;
        gameInitlzer.gameObject.SetActive(true);
        MemoryManager.GCCollect();
    }

    private Dictionary<string, string> _updatingUIDic = new Dictionary<string, string>();
    /// <summary>
    /// For each bundle the updating panel depends on, stores the resolved file name when it is an
    /// external path, or else an empty string, then saves the map as compact JSON to
    /// Cache/UpdateAB. Dictionary.Add throws on a repeated key, so the dependency list must hold
    /// distinct paths.
    /// </summary>
    void SaveUpdatingUI()
    {
        var updateManager = ResourceManagerImpl.Instance;
        _updatingUIDic.Clear();
        for (int i = 0; i < updatePanelABDependcyList.Count; i++)
        {
            var path = updatePanelABDependcyList[i];
            var res = updateManager.GetResourceFileName(path);
            bool isExternal = FileUtil.IsExternalPath(res);
            string abPath = isExternal ? res : string.Empty;
            _updatingUIDic.Add(path, abPath);
        }

        var result = JsonConvert.SerializeObject(_updatingUIDic, Formatting.None);
        ResourceManager.SaveTextFile("Cache/UpdateAB", result);
    }

    public class InternalDllInfo
    {
        public string path;
        public long size;
        public string crc;
        public bool isSuccess;

        public InternalDllInfo(string[] strs)
        {
            try
            {

                path = strs[0];
                //忽略由于客户端问题造成的空字符
                path = path.Trim();
                size = long.Parse(strs[1]);
                crc = strs[2];
                Debug.LogFormat("InternalDllInfo,Path:{0},Size:{1},Crc{2}", path, size, crc);
                isSuccess = true;

                // The Assembly-CSharp path is kept in Global.mono_load_dll_path and reported as a
                // warning log.
                if (path.Contains("Assembly-CSharp.dll"))
                {
                    Global.mono_load_dll_path = path;
                    string msg = $"mono_load_path:{path} size:{size} crc:{crc}";
                    HttpLogMgr.SendLog((int)LogType.Warning, msg);
                }
            }
            catch (Exception e)
            {
                Debug.LogErrorFormat("InternalDllInfo read failed!,error:{0}", e.ToString());
                isSuccess = false;
            }

        }
    }
    private bool IsCfgLDExist(string dllName)
    {
        // The .cfg.ld file sits beside the .cfg file that SaveCfgOnUpdateOk writes in
        // persistentDataPath.
        string loadPath = $"{Application.persistentDataPath}/{dllName}.cfg.ld";
        Debug.LogFormat("GetInternalDllInfo,LoadPath:{0}", loadPath);
        if (File.Exists(loadPath) == false)
        {
            return false;
        }

        return true;
    }

    private void SaveCfgOnUpdateOk(string dllname)
    {

        // The trimmed path gets one NUL appended, so filePath is never empty and the write below
        // depends only on the file info existing. ASCII encoding turns any non-ASCII character
        // into '?'.
        string filePath = Singleton<ResourceManagerImpl>.Instance.GetResourceFileName(dllname).Trim() + "\0";
        string savePath = $"{Application.persistentDataPath}/{dllname}.cfg";

        var res = Singleton<ResourceManagerImpl>.Instance.GetResourceFileInfo(dllname);
        if (res != null && !string.IsNullOrEmpty(filePath))
        {
            string msg = $"Assembly-CSharp! path:{filePath}";
            HttpLogMgr.SendLog((int)LogType.Warning, msg);
            Debug.Log(msg);
            System.IO.File.WriteAllBytes(savePath, System.Text.Encoding.ASCII.GetBytes(filePath));
        }
        Debug.LogFormat("SaveCfgOnUpdateOk,DllName:{0},Path:{1},SavePath:{2}", dllname, filePath, savePath);
    }

    /// <summary>
    /// Returns null when the .cfg.ld file is absent; otherwise returns the parse result, which may
    /// have isSuccess false.
    /// </summary>
    private InternalDllInfo GetInternalDllInfo(string dllName)
    {
        string loadPath = $"{Application.persistentDataPath}/{dllName}.cfg.ld";
        Debug.LogFormat("GetInternalDllInfo,LoadPath:{0}", loadPath);
        if (IsCfgLDExist(dllName))
        {
            Debug.Log("GetInternalDllInfo file is exists");
            var strs = File.ReadAllLines(loadPath, Encoding.UTF8);
            return new InternalDllInfo(strs);
        }
        else
        {
            Debug.Log("GetInternalDllInfo file is not exists");
        }
        return null;
    }
    /// <summary>
    /// Returns false when there is no usable record, or when the current file info is missing or
    /// the path is empty. It returns true when the resolved path differs from the recorded one or
    /// the record is "fail". For a matching path it returns false, unless the OBB is uncompressed
    /// and the size or crc differs.
    /// </summary>
    private bool CheckNeedReStart(string dllname)
    {
        var dllInfo = GetInternalDllInfo(dllname);
        if (dllInfo == null || dllInfo.isSuccess == false)
        {
            Debug.LogFormat("DllInfoIsNull,DllName:{0}", dllname);
            return false;
        }
        Debug.LogFormat("dllInfo path:{0} size:{1} crc:{2}", dllInfo.path, dllInfo.size, dllInfo.crc);
        string filePath = Singleton<ResourceManagerImpl>.Instance.GetResourceFileName(dllname);
        var res = Singleton<ResourceManagerImpl>.Instance.GetResourceFileInfo(dllname);
        if (res != null && filePath != string.Empty)
        {
            Debug.LogFormat("CheckNeedReStart res path:{0} size:{1} crc:{2}", filePath, res.Size, res.CRC);
            if (filePath == dllInfo.path && dllInfo.path.Equals("fail") == false)
            {
                if (AppConst.isUnCompressObb)
                {
                    if (dllInfo.size == res.Size && dllInfo.crc == res.CRC)
                    {
                        Debug.LogFormat("Path is Equal,Size && CRC is Equal!");
                        return false;
                    }
                    else
                    {
                        Debug.LogFormat("Path is Equal,but UnCompressObb!");
                        return true;
                    }
                }
                else
                {
                    Debug.LogFormat("Path is Equal!");
                    return false;
                }

            }
            else
            {
                Debug.LogFormat("resInfo path:{0} size:{1} crc:{2}", filePath, res.Size, res.CRC);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 加载更新界面
    /// </summary>
    private void LoadUpdatePanelAsync()
    {
        if (_isUpdatingPanelLoaded)
        {
            return;
        }
        // Builds lowercase bundle paths from the suffix: "_EN" gives
        // "assets.resources.prefabs_en.ui.gameupdate.root", while the prefab name keeps its case,
        // "UI Root Updating_EN". The list is cleared and refilled, and SaveUpdatingUI reads it
        // later.
        string language = Global.LANGUAGE_VERSION;
        string rootPath = $"assets.resources.prefabs{language}.ui.gameupdate.root".ToLower();
        string updateUIName = $"UI Root Updating{language}";

        updatePanelABDependcyList.Clear();
        updatePanelABDependcyList.Add(rootPath);
        updatePanelABDependcyList.Add("assets.ui.atlas.updating.updatingui");
        updatePanelABDependcyList.Add("assets.ui.atlas.updating.updatingbackui");
        updatePanelABDependcyList.Add("assets.ui.fonts");
        updatePanelABDependcyList.Add("shader");
        //UpdatingUI显示在Login后，所以需要将Login资源进行加载
        updatePanelABDependcyList.Add($"assets.resources.prefabs{language}.ui.login.root".ToLower());
        updatePanelABDependcyList.Add($"assets.resources.prefabs{language}.ui.login.fx".ToLower());
        ResourceUpdateManager updateManager = Singleton<ResourceUpdateManager>.Instance;
        updateManager.LoadPrefabAsync<Transform>(rootPath, updateUIName, updatePanelABDependcyList, OnLoadUpdatePanel);
    }

    private void OnLoadUpdatePanel(Object prefab, object param = null)
    {
        GameObject uiRoot = prefab as GameObject;
        if (uiRoot != null)
        {
            ResourceManager.CreateInstance<GameObject>(uiRoot);
        }
        Transform loadingUIRoot = uiRoot.GetComponent<Transform>();
        loadingUIRoot.gameObject.SetActive(true);
        // Setting this flag makes later LoadUpdatePanelAsync calls return at once.
        _isUpdatingPanelLoaded = true;
    }

    #region 子包配置文件,记录最后一个解压的子包资源
    /// <summary>
    /// Level thresholds, indexed like SubpackagesDirectorys, loaded once from Cache/SubLevelCache;
    /// the list is empty when the cache file is missing.
    /// </summary>
    private List<int> _subLevelConfigs;
    private void LoadSubPackLevelConfig()
    {
        _subLevelConfigs = JsonUtility.Load<List<int>>("Cache/SubLevelCache");//载入等级限制配置文档
        if (_subLevelConfigs == null)
        {
            _subLevelConfigs = new List<int>();
        }
    }

    private void SaveSubPackLevelConfig()
    {
        // Copies the PlayerLevel thresholds of setting row 1 into the cache for GetSubMaxIndex on
        // a later launch; _subLevelConfigs in memory is not refreshed by this.
        ResourceUpdateSetting resourceUpdataSetting = Singleton<ConfigManager>.Instance.ResourceUpdateSetting.GetConfigById(1);//载入等级更新配置表
        List<int> subLevelConfig = new List<int>();
        for (int i = 0; i < resourceUpdataSetting.PlayerLevel.Length; ++i)
        {
            subLevelConfig.Add(resourceUpdataSetting.PlayerLevel[i]);
        }
        JsonUtility.Save("Cache/SubLevelCache", subLevelConfig);
    }

    /// <summary>
    /// 获取包含角色等级的子包索引
    /// </summary>
    /// <param name="playerLevel">角色等级</param>
    /// <returns>子包索引</returns>
    private int GetSubMaxIndex(int playerLevel)
    {
        if (_subLevelConfigs == null)
        {
            LoadSubPackLevelConfig();
        }
        // Keeps the last index whose threshold is at most playerLevel and stops at the first
        // larger one. With thresholds [1, 10, 30], level 10 gives 1. Level 0, or an empty list,
        // gives 0, so subpackage 0 is always required.
        int subIndex = 0;

        for (int i = 0; i < _subLevelConfigs.Count; ++i)
        {
            if (_subLevelConfigs[i] > playerLevel)
            {
                break;
            }
            subIndex = i;
        }
        return subIndex;
    }
    #endregion

    private void OnGameLoaded()
    {
        //加载游戏全部资源加载完毕
        if (_isRegistLoginState)
        {
            // The flag stops a second GameLoadedEvent from subscribing the login handler twice.
            return;
        }
        Singleton<LoginManager>.Instance.OnLoginStateChangedEvent += OnLoginStateChanged;
        _isRegistLoginState = true;
    }

    private bool _isRegister = false;
    private void OnGameInit()
    {
        //添加奖励消息监听
        Protocol proto = Singleton<UnityNetWork>.Instance.Protocol;
        // Reward handlers are attached even when updates are disabled; the level and attribute
        // listeners below are attached only when updates are enabled.
        proto.OnResGetResourceUpdateRewardMessage += ResGetResourceUpdateRewardMsg;
        proto.OnResResourceUpdateRewardInitMessage += ResResourceUpdateRewardInitMsg;

        if (AppConst.IsDisableUpdate) //取消子包更新阶段
        {
            return;
        }

        //添加角色属性监听
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
            _isRegister = true;
        }

        //添加关卡监听
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += LevelStart;
    }

    private List<string> updatePanelABDependcyList = new List<string>();

    private bool _isRegistLoginState = false;
    private void OnLoginStateChanged(LoginState state)
    {
        // Caches the level thresholds once login reaches GameStart.
        if (state == LoginState.GameStart)
        {
            SaveSubPackLevelConfig();
        }
    }

    private void ResGetResourceUpdateRewardMsg(Message message)
    {
        ResGetResourceUpdateRewardMessage msg = message as ResGetResourceUpdateRewardMessage;
        // Ok clears the reward and raises the receive event, then the state event; AlreadyGet
        // clears it and raises only the state event; any other result is just logged in debug
        // builds.
        if (msg.Result == (int)Error.GetResourceUpdateReward_Ok)
        {
            _hasReward = false;

            if (OnReceiveRewardEvent != null)
            {
                OnReceiveRewardEvent();
            }

            if (OnRewardStateEvent != null)
            {
                OnRewardStateEvent();
            }
        }
        else if (msg.Result == (int)Error.GetResourceUpdateReward_AlreadyGet)
        {
            _hasReward = false;

            if (OnRewardStateEvent != null)
            {
                OnRewardStateEvent();
            }
        }
        else if (Global.DEBUG)
        {
            Debug.LogWarning("ResGetResourceUpdateRewardMessage result error: " + msg.Result);
        }

    }

    private void ResResourceUpdateRewardInitMsg(Message message)
    {
        ResResourceUpdateRewardInitMessage msg = message as ResResourceUpdateRewardInitMessage;
        // A reward is available only when the state equals CanReceive; the list is replaced by the
        // server's list in every case.
        _hasReward = msg.State == (int)ResourceUpdateReward.CanReceive;
        _rewardList = msg.GetRewardList();

        if (OnRewardStateEvent != null)
        {
            OnRewardStateEvent();
        }
    }

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        // Only level changes before full update success are checked; if a newly required
        // subpackage is missing, the running or failed update is promoted to forced.
        if (type != PlayerAttributeType.Level || _allResourceUpdateSuccessed)
        {
            return;
        }

        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        int subIndex = GetSubMaxIndex(playerLevel);
        bool continueGame = true;
        for (int i = 0; i <= subIndex; ++i)
        {
            string subPackName = _config.SubpackagesDirectorys[i];
            if (!_updateSuccessSub.Contains(subPackName))
            {
                continueGame = false;
                break;
            }
        }

        _continueGame = continueGame;
        if (!_continueGame)
        {
            ContinueForceUpdate();
        }
    }

    public void ContinueForceUpdate()
    {
        ResourceUpdateManager updateMgr = Singleton<ResourceUpdateManager>.Instance;
        ResourceUpdateState updateState = updateMgr.UpdateState;
        ResourceUpdateResult updateResult = updateMgr.UpdateResult;
        // Downloading in progress is promoted to forced and the panel is shown; a finished but
        // failed update restarts as forced; any other state is left alone.
        if (updateState == ResourceUpdateState.Updating)
        {
            _isForceUpdate = true;
            if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
            {
                Singleton<UIManager>.Instance.OpenPanel(PanelType.ResourceUpdatePanel);
            }

            if (OnStartUpdateEvent != null)
            {
                OnStartUpdateEvent(_isForceUpdate);
            }
        }
        else if (updateState == ResourceUpdateState.Finished && updateResult != ResourceUpdateResult.Success)
        {
            ForceUpdate();
        }
    }

    private void LevelStart()
    {
        // Only main levels trigger the check.
        if (Singleton<LevelManager>.Instance.IsMainLevel)
        {
            CheckUpdate();
        }
    }

    private bool _isInternalUpdate = false;
    private bool _isChecked = false;
    private void CheckUpdate()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        int playerLevel = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        int subIndex = GetSubMaxIndex(playerLevel);
        // A forced update is needed when any subpackage from 0 to the level's index has not
        // finished; otherwise a background update runs.
        bool forceUpdate = false;
        for (int i = 0; i <= subIndex; ++i)
        {
            if (!_updateSuccessSub.Contains(_config.SubpackagesDirectorys[i]))
            {
                forceUpdate = true;
                break;
            }
        }

        if (forceUpdate)
        {
            ForceUpdate();
        }
        else
        {
            BackgroundUpdate();
        }

        _isChecked = true;

    }

    private List<string> _updateSuccessSub = new List<string>();

    public void BackgroundUpdate()
    {
        _isForceUpdate = false;
        StartUpdate();
    }

    public void ForceUpdate()
    {
        _isForceUpdate = true;
        StartUpdate();
    }

    public void StartUpdate()
    {
        // Switches OnResourUpdateStateChanged to its in-game branch, then reinitializes
        // ResourceUpdateManager with the server's resource file before starting.
        _isInternalUpdate = true;
        Singleton<ResourceUpdateManager>.Instance.Init(
            Singleton<GameUpdateManager>.Instance.ServerGameResourceFile, _config);
        Singleton<ResourceUpdateManager>.Instance.StartResourceUpdate();
    }


    private TimerEvent _timer;
    public void ContinueStartUpdateByVia()
    {
        // Allows downloads over the mobile network, then resumes fetching the needed files.
        _config.SetIsAllowViaWWW(true);
        ResourceUpdateManager updateManager = Singleton<ResourceUpdateManager>.Instance;
        updateManager.StartUpdateNeedResourceFile();
    }

    /// <summary>
    /// Timer callback: while the panel is closed and the last update failed for network reasons, it
    /// restarts the update and stops the timer once the device is on a local network; if the panel
    /// is open, it only stops the timer. Any other state keeps the timer running.
    /// </summary>
    private void CheckUpdateResult()
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
        {
            ResourceUpdateManager updateManager = Singleton<ResourceUpdateManager>.Instance;
            ResourceUpdateState state = updateManager.UpdateState;
            ResourceUpdateResult result = updateManager.UpdateResult;

            if (state == ResourceUpdateState.Finished)
            {
                if (result == ResourceUpdateResult.NetworkNotReachable ||
                    result == ResourceUpdateResult.NetworkOnlyReachableViaWWAN)
                {
                    if (Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
                    {
                        Singleton<ResourceUpdateManager>.Instance.StartResourceUpdate();
                        _timer.Cancel();
                        _timer = null;
                    }
                }
            }
        }
        else
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    public void ReqReward()
    {
        // A claim is sent only when the server reported a claimable reward and the in-game update
        // has fully succeeded.
        if (!_hasReward || !_allResourceUpdateSuccessed)
        {
            return;
        }

        ReqGetResourceUpdateRewardMessage reqMsg = new ReqGetResourceUpdateRewardMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(reqMsg);
    }
}
