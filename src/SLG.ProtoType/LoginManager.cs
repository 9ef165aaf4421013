/*
 * Drives the client's path from startup to an in-game session: it fetches and filters the server
 * list, picks a current server, authenticates through a platform SDK over HTTP or with a plain
 * account and password, then logs in to the chosen game server over a socket and follows the
 * server's replies until the game starts. Every step moves the shared LoginState through the
 * private State setter, which also tracks the highest state reached, and that drives the
 * auto-reconnect rules. On a network drop it schedules up to three delayed reconnects and, when
 * the session had gone past Connected, logs in again by itself, optionally as a rapid login that
 * reports how many in-game messages were received. Awake must run first, since it loads the caches
 * and subscribes the network handlers that every later step relies on.
 */
using System;
using System.Text;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Stopwatch = System.Diagnostics.Stopwatch;
using LitJson;



public class LoginManager : Singleton<LoginManager> {



    /// <summary>
    /// Groups actually shown to the player, after the special-review filter in the server list
    /// handlers; the flat list below is rebuilt from it.
    /// </summary>
    private List<ServerGroupInfo> _groupServerList = new List<ServerGroupInfo>();

    /// <summary>
    /// Every server of the kept groups flattened into one list, so lookups by id or name need not
    /// walk the groups; empty until a server list has been parsed.
    /// </summary>
    private List<ServerInfo> _allServerInfoList = new List<ServerInfo>();

    public event Callback OnServerListChangeEvent;

    public event Callback OnCurrentServerChangeEvent;

    public event Callback<LoginState> OnLoginStateChangedEvent;

    public event Callback<LoginResult> OnLoginResultEvent;

    public event Callback<CreatePlayerResult> OnFinishCreatePlayerEvent;

    public event Callback<bool, bool, bool> OnNetDropedEvent;

    public event Callback<bool> OnFinishReconnectEvent;

    public event Callback OnLoginAnnouncementEvent;

    public event Callback<bool> OnPlatformLoginCheckEvent;

    public string lastServerCacheURL;

    public string gameServerURL;

    public string announcementURL;

    public string loginServerURL;

    public string catchExceptionURL;

    private bool _isOnlyShowSpecialGroup;

    private ServerInfo _currentServer;

    private ServerInfo _lastServer;

    private bool _isDownloadingServerList;

    private bool _isGuestLogin;

    private LoginResult _loginResult;

    private bool _isHasPlayer;

    private long _accountId;

    private long _roleCreateTime;

    private bool _isCreatePlayerSuccess;

    private long _serverStartTime;

    private string _accountName = string.Empty;

    private string _password = string.Empty;

    /// <summary>
    /// Drops are auto-reconnected while _reconnectCount is at most this value, and it is raised on
    /// each scheduled try, so counts 0, 1 and 2 pass and up to three tries are made before giving
    /// up.
    /// </summary>
    private const int MAX_RECONNECT_COUNT = 2;

    /// <summary>
    /// Minimum seconds, in unscaled time, between the start of one reconnect try and the next.
    /// </summary>
    private const float RECONNECT_RETRY_DELAY = 2f;

    private int _reconnectCount;

    /// <summary>
    /// Unscaled time at which ReconnectImpl last started a connect; Reconnect resets it to zero so
    /// a manual retry is not delayed.
    /// </summary>
    private float _lastReconnectTime;

    /// <summary>
    /// Whether the game should start as soon as login succeeds; a reconnect sets it from whether
    /// the login level is loaded.
    /// </summary>
    private bool _isAutoStartGame = true;

    /// <summary>
    /// Set by the first reconnect try when the session had reached GameStart; login requests then
    /// send the account id and the in-game message count so the server can resume the session.
    /// </summary>
    private bool _isAllowRapidLogin;

    private bool _isReconnectAutoLogin;

    /// <summary>
    /// Re-entry guard for OnNetDroped, held while it schedules the retry and raises
    /// OnNetDropedEvent.
    /// </summary>
    private bool _isHandlingNetDrop;

    /// <summary>
    /// Raised while a login call reconnects first, so a drop is retried even though the highest
    /// state reached may not be past Connected.
    /// </summary>
    private bool _isLoginReconnect;

    /// <summary>
    /// Set when the server announces it is closing the connection, so the drop that follows is not
    /// retried; each new login or game start clears it.
    /// </summary>
    private bool _isAutoReconnectDisabled;

    private TimerEvent _reconnectCallBack;

    private bool _isReconnectLogin;

    private bool _isRapidLogin;

    /// <summary>
    /// ReceivedMessageCount of the network layer when the game last started; the baseline for the
    /// in-game count.
    /// </summary>
    private int _loginReceivedMessageCount;

    /// <summary>
    /// Messages received since the last game start, sent as MsgCount on a rapid login.
    /// </summary>
    private int _inGameReceivedMessageCount;

    private LoginState _preState;

    private LoginState _state;

    /// <summary>
    /// Highest state reached in this session, since enum order is the login order; only the setter
    /// raises it and OnLogout lowers it, and auto-reconnect is allowed only once it is past
    /// Connected.
    /// </summary>
    private LoginState _lastState;

    private string _platformId = string.Empty;

    private string _gangLeaderAccountName = string.Empty;
    public string GangLeaderAccountName
    {
        get
        {
            return _gangLeaderAccountName;
        }
    }

    /// <summary>
    /// Account names that have logged in successfully on this device, loaded from the cache in
    /// Awake; login requests attach the device info only for names not yet in this list.
    /// </summary>
    private List<string> _cachedAccountsList;

    private AccountServerInfo _lastAccountServerInfo = new AccountServerInfo();

    /// <summary>
    /// Lets InitCurrentServer choose a server only once; later calls from the server list or role
    /// list handlers return early.
    /// </summary>
    private bool _isInitedCurrentServer;

    /// <summary>
    /// JSON text of DeviceInfo built in GetDeviceInfo; sent as PhoneInfo and used as the account
    /// name of a first guest login.
    /// </summary>
    private string _deviceInfo;

    private string _announcement;

    private string _userId;

    private string _channel;

    private string _productCode;

    private string _channelLabel;

    private string _userName;

    private string _customParams;

    private string _loginSign;

    private long _time;

    private string _nickname;

    private DebugMode _debugMode;

    /// <summary>
    /// A non-empty version in the cached DebugMode overrides the one from GameManager.
    /// </summary>
    public string GameVersion {
        get {
            if (_debugMode != null) {
                string gameVersion = _debugMode.gameVersion;
                if (!string.IsNullOrEmpty(gameVersion)) {
                    return gameVersion;
                }
            }

            return GameManager.Instance.GameVersion;
        }
    }

    /// <summary>
    /// A non-empty server list URL from DebugMode wins; otherwise a fixed download base is used, to
    /// which GetServerList appends the file name.
    /// </summary>
    public string GameServerURL {
        get {
            if (_debugMode != null) {
                string gameServerURL = _debugMode.serverlistUrl;
                if (!string.IsNullOrEmpty(gameServerURL)) {
                    return gameServerURL;
                }
            }
            return "http://www.downloads.example/game/android/";
        }
    }

    public string AnnouncementURL {
        get {
            return "http://www.downloads.example/game/android/";
        }
    }

    public LoginState State {
        get {
            return _state;
        }
        // Assignments that repeat the current state do nothing, so listeners see each change once
        // and _preState always differs from _state.
        private set {
            if (_state != value) {
                _preState = _state;
                _state = value;
                if (_state > _lastState) {
                    _lastState = _state;
                }
                if (Global.LOG) {
                    UnityEngine.Debug.Log(string.Format("Cur state {0}, Pre state {1}.", _state, _preState));
                }
                if (OnLoginStateChangedEvent != null) {
                    OnLoginStateChangedEvent(_state);
                }
                // Reaching GameStart records the current server as the last one and writes the
                // player's info to the cache; a rapid login skips this because the session resumes
                // on the same server.
                if (_state == LoginState.GameStart && !_isRapidLogin) {
                    _lastServer = _currentServer;
                    SaveServerPlayerInfo();
                }
            }
        }
    }

    public LoginState PreState {
        get {
            return _preState;
        }
    }

    public bool HasPlayer {
        get {
            return _isHasPlayer;
        }
    }

    public long AccountId {
        get {
            return _accountId;
        }
    }

    public string Channel {
        get {
            return _channel;
        }
    }

    public string PlatformId {
        get {
            return _platformId;
        }
    }

    public long RoleCreateTime {
        get {
            return _roleCreateTime;
        }
    }

    public bool IsCreatePlayerSuccess {
        get {
            return _isCreatePlayerSuccess;
        }
    }

    /// <summary>
    /// True while reconnects are enabled and fewer than the maximum tries have been scheduled; for
    /// example with a count of 3, 3 &gt; 2 so a further drop is not retried.
    /// </summary>
    private bool IsAutoReconnect {
        get {
            return IsAutoReconnectEnabled && !(_reconnectCount > MAX_RECONNECT_COUNT);
        }
    }

    /// <summary>
    /// Enabled only if the server has not announced a close and the session got past Connected, or
    /// a login call is reconnecting first.
    /// </summary>
    private bool IsAutoReconnectEnabled {
        get {
            return !_isAutoReconnectDisabled && (_lastState > LoginState.Connected || _isLoginReconnect);
        }
    }

    public bool IsReconnectAutoLogin {
        get {
            return _isReconnectAutoLogin;
        }
    }

    /// <summary>
    /// A non-zero count means a reconnect is pending or in flight; FinishReconnect, or a drop that
    /// is not retried, sets it back to zero.
    /// </summary>
    public bool IsReconnecting {
        get {
            return _reconnectCount > 0;
        }
    }

    public bool IsRapidLogin {
        get {
            return _isRapidLogin;
        }
    }

    public bool IsReconnectLogin {
        get {
            return _isReconnectLogin;
        }
    }

    public bool IsAutoStartGame {
        get {
            return _isAutoStartGame;
        }
    }

    /// <summary>
    /// Returns the live filtered list, which the server list handlers clear and refill; copy it if
    /// it must stay stable.
    /// </summary>
    public List<ServerGroupInfo> ServerList {
        get {
            return _groupServerList;
        }
    }

    public bool IsOnlyShowSpecialGroup {
        get {
            return _isOnlyShowSpecialGroup;
        }
    }

    public ServerInfo CurServer {
        get {
            return _currentServer;
        }
    }

    public ServerInfo LastServer {
        get {
            return _lastServer;
        }
    }

    public LoginResult LoginResult {
        get {
            return _loginResult;
        }
    }

    public AccountServerInfo LastAccountInfo {
        get {
            return _lastAccountServerInfo;
        }
    }

    public string Announcement {
        get {
            return _announcement;
        }
    }

    /// <summary>
    /// The order matters: DebugMode is loaded before the URL and version getters are read, handlers
    /// are subscribed before any connect, and the account cache is loaded before the server list
    /// reply calls InitCurrentServer.
    /// </summary>
    protected override void Awake() {
        base.Awake();

        // With no cache file the field stays null and the getters fall back to their defaults.
        DebugMode cache = JsonUtility.Load<DebugMode>("Cache/DebugMode");
        if (cache != null) {
            _debugMode = cache;
        }

        GetDeviceInfo();
        SubscribeEvent();
        GetAnnouncement();
        GetLinkUrl(); 
        LoadAccount();
        GetServerList();
    }

    protected override void OnDestroy() {
        UnsubscribeEvent();
        base.OnDestroy();
    }

    /// <summary>
    /// Hooks connection, drop and login reply messages; OnDestroy must remove the same set.
    /// </summary>
    private void SubscribeEvent() {
        UnityNetWork instance = UnityNetWork.Instance;
        instance.OnConnectedEvent += OnConnectedGameServer;
        instance.OnNetDropedEvent += OnNetDroped;
        instance.Protocol.OnResLoginResultMessage += ResLoginResult;
        instance.Protocol.OnResServerInfoMessage += ResServerInfoMessage;
        instance.Protocol.OnResCreatePlayerResultMessage += ResCreatePlayer;
        instance.Protocol.OnResGameStartMessage += ResGameStart;
        instance.Protocol.OnResGuestLoginMessage += ResGuestLogin;
        instance.Protocol.OnResCloseGameServerMessage += ResCloseGameServerMsg;
    }

    private void UnsubscribeEvent() {
        UnityNetWork instance = UnityNetWork.Instance;
        // The network singleton may already be gone at shutdown, so the handlers are removed only
        // if it still exists.
        if (instance != null) {
            instance.OnConnectedEvent -= OnConnectedGameServer;
            instance.OnNetDropedEvent -= OnNetDroped;
            instance.Protocol.OnResLoginResultMessage -= ResLoginResult;
            instance.Protocol.OnResServerInfoMessage -= ResServerInfoMessage;
            instance.Protocol.OnResCreatePlayerResultMessage -= ResCreatePlayer;
            instance.Protocol.OnResGameStartMessage -= ResGameStart;
            instance.Protocol.OnResGuestLoginMessage -= ResGuestLogin;
            instance.Protocol.OnResCloseGameServerMessage -= ResCloseGameServerMsg;
        }
    }

    public void GetServerList() {
        // Whole seconds since startup plus a random 0 to 9999 form a query string, so each request
        // URL differs; for example 37 + 512 gives "ServerList.txt?549".
        string time = ((int)(Time.realtimeSinceStartup) + UnityEngine.Random.Range(0, 10000)).ToString();
        _isDownloadingServerList = true;
        string url = string.Format("{0}{1}{2}?{3}", GameServerURL, "ServerList", ".txt", time);
        Debug.Log(url);
        HttpSynRequestMgr.Instance.StartHttpRequest(url, OnServerListResult);
    }



    /// <summary>
    /// A successful download overwrites the cache; the cache is then read in every case, so a
    /// failed download falls back to the list from an earlier run, and with no cache nothing is
    /// parsed.
    /// </summary>
    private void OnServerListResult(bool isSuccess, string content) {


        if (isSuccess) {
            ResourceManager.SaveTextFile("Cache/ServerListCache", content, ".txt");

        }


        string serverList = ResourceManager.LoadTextFile("Cache/ServerListCache", ".txt", true);
        Debug.Log("OnServerListResult:-----1");
        if (!string.IsNullOrEmpty(serverList)) {
            Debug.Log("OnServerListResult:-----" + serverList);
            ServerListInfo info = LitJson.JsonMapper.ToObject<ServerListInfo>(serverList);

            _groupServerList.Clear();
            // With no version cache from the server, only special-review groups are shown when the
            // list's version compares equal to or below the running game version; otherwise the
            // cached IsTest flag decides.
            if (AppConst.ServerGameVersionCache == null) {
                Debug.Log("OnServerListResult:-----2");
                _isOnlyShowSpecialGroup = GameVersion1.Compare(info.version, GameVersion) <= 0;
            } else {
                Debug.Log("OnServerListResult:-----3");
                _isOnlyShowSpecialGroup = AppConst.ServerGameVersionCache.IsTest == 1;
            }
            List<ServerGroupInfo> groupServerList = info.serverGroupList;
            // The two branches are exclusive, so the player sees either only special-review groups
            // or every group except them.
            if (!_isOnlyShowSpecialGroup) {
                for (int i = 0; i < groupServerList.Count; i++) {
                    ServerGroupInfo group = groupServerList[i];
                    if (group.type != (int)ServerGroupType.SpecialReview) {
                        _groupServerList.Add(group);
                    }
                }
            } else {
                for (int i = 0; i < groupServerList.Count; i++) {
                    ServerGroupInfo group = groupServerList[i];
                    if (group.type == (int)ServerGroupType.SpecialReview) {
                        _groupServerList.Add(group);
                    }
                }
            }

            _allServerInfoList.Clear();
            if (_groupServerList.Count > 0) {
                for (int i = 0; i < _groupServerList.Count; i++) {
                    _allServerInfoList.AddRange(_groupServerList[i].serverList);
                }
            }

            InitCurrentServer();
        }
        // The flag is cleared and listeners notified even when nothing was parsed, so the UI can
        // leave its waiting state.
        _isDownloadingServerList = false;
        if (OnServerListChangeEvent != null) {
            OnServerListChangeEvent();
        }
    }


    /// <summary>
    /// Coroutine form of the same fetch through the resource downloader; the downloaded file is
    /// copied over the cache path and the download removed before the shared parse.
    /// </summary>
    private IEnumerator DownloadServerListImpl() {
        float startTime = Time.realtimeSinceStartup;
        if (Global.DEBUG) {
            Debug.LogFormat("Start download server list from: {0}, cur time: {1}.", GameServerURL, Time.realtimeSinceStartup);
        }

        _isDownloadingServerList = true;

        ResourceDownloadManager resoureDownloadMgr = ResourceDownloadManager.Instance;
        string serverListFile = "ServerList.txt";
        string randomStr = ((int)(Time.realtimeSinceStartup) + UnityEngine.Random.Range(0, 10000)).ToString();
        resoureDownloadMgr.StartDownload(serverListFile, 0, GameServerURL, randomStr);
        // Polls once per frame until the downloader reports the file finished, whether it
        // succeeded or failed.
        while (!resoureDownloadMgr.IsFinishDownload(serverListFile)) {
            yield return null;
        }
        if (!resoureDownloadMgr.IsDownloadSuccess(serverListFile)) {
            if (Global.DEBUG) {
                Debug.LogWarning("Failed to download ServerList file!");
            }
        } else {
            StringBuilder strBuilder = Global.defaultStringBuilder;
            strBuilder.Clear();
            string serverListFilePath = strBuilder.Append(ResourceManager.PersistentDataPath).Append("ServerList").Append(".txt").ToString();
            strBuilder.Clear();
            string serverListCacheFilePath = strBuilder.Append(ResourceManager.PersistentDataPath).Append("Cache/ServerListCache").Append(".txt").ToString();
            ResourceManager.CopyFile(serverListFilePath, serverListCacheFilePath);
            ResourceManager.DeleteFile(serverListFilePath, true);
        }

        // As in OnServerListResult, the cache is parsed whatever the outcome of the download, and
        // the same filter, flattening and InitCurrentServer steps follow.
        string serverList = ResourceManager.LoadTextFile("Cache/ServerListCache", ".txt", true);
        if (!string.IsNullOrEmpty(serverList)) {
            ServerListInfo info = LitJson.JsonMapper.ToObject<ServerListInfo>(serverList);

            _groupServerList.Clear();
            if (AppConst.ServerGameVersionCache == null) {
                _isOnlyShowSpecialGroup = GameVersion1.Compare(info.version, GameVersion) <= 0;
            } else {
                _isOnlyShowSpecialGroup = AppConst.ServerGameVersionCache.IsTest == 1;
            }
            List<ServerGroupInfo> groupServerList = info.serverGroupList;
            if (!_isOnlyShowSpecialGroup) {
                for (int i = 0; i < groupServerList.Count; i++) {
                    ServerGroupInfo group = groupServerList[i];
                    if (group.type != (int)ServerGroupType.SpecialReview) {
                        _groupServerList.Add(group);
                    }
                }
            } else {
                for (int i = 0; i < groupServerList.Count; i++) {
                    ServerGroupInfo group = groupServerList[i];
                    if (group.type == (int)ServerGroupType.SpecialReview) {
                        _groupServerList.Add(group);
                    }
                }
            }

            _allServerInfoList.Clear();
            if (_groupServerList.Count > 0) {
                for (int i = 0; i < _groupServerList.Count; i++) {
                    _allServerInfoList.AddRange(_groupServerList[i].serverList);
                }
            }

            InitCurrentServer();
        }

        _isDownloadingServerList = false;
        if (Global.DEBUG) {
            Debug.LogFormat("Finish download server list, cur time: {0}, elapsed: {1}", Time.realtimeSinceStartup, Time.realtimeSinceStartup - startTime);
        }

        if (OnServerListChangeEvent != null) {
            OnServerListChangeEvent();
        }
    }



    /// <summary>
    /// Linear search of the flattened list; the first server with an equal name becomes current and
    /// listeners are told. Returns false and keeps the current server when none matches.
    /// </summary>
    public bool SelectServerByName(string serverName) {
        for (int i = 0; i < _allServerInfoList.Count; i++) {
            ServerInfo serverInfo = _allServerInfoList[i];
            if (serverInfo.name == serverName) {
                _currentServer = serverInfo;
                if (OnCurrentServerChangeEvent != null) {
                    OnCurrentServerChangeEvent();
                }
                return true;
            }
        }
        if (Global.DEBUG) {
            Debug.LogWarningFormat("Failed to select server by name: {0}", serverName);
        }

        return false;
    }

    /// <summary>
    /// Same as selection by name, matched on id; InitCurrentServer uses it for the server last
    /// played on.
    /// </summary>
    public bool SelectServerById(int serverId) {
        for (int i = 0; i < _allServerInfoList.Count; i++) {
            ServerInfo serverInfo = _allServerInfoList[i];
            if (serverInfo.id == serverId) {
                _currentServer = serverInfo;
                if (OnCurrentServerChangeEvent != null) {
                    OnCurrentServerChangeEvent();
                }
                return true;
            }
        }

        if (Global.DEBUG) {
            Debug.LogWarningFormat("Failed to select server by id: {0}", serverId);
        }

        return false;
    }

    /// <summary>
    /// Searches only the filtered groups, so a group removed by the special-review filter yields
    /// null.
    /// </summary>
    public ServerGroupInfo GetServerGroup(int groupId) {
        for (int i = 0; i < _groupServerList.Count; i++) {
            ServerGroupInfo serverGroup = _groupServerList[i];
            if (serverGroup.id == groupId) {
                return serverGroup;
            }
        }
        return null;
    }

    public ServerGroupInfo GetSpecficServerGroup(ServerGroupType type) {
        int typeInt = (int)type;
        for (int i = 0; i < _groupServerList.Count; i++) {
            ServerGroupInfo serverGroup = _groupServerList[i];
            if (serverGroup.type == typeInt) {
                return serverGroup;
            }
        }
        return null;
    }

    /// <summary>
    /// Builds a new list on each call holding every shown group except the recommend group.
    /// </summary>
    public List<ServerGroupInfo> GetNormalServerList() {
        List<ServerGroupInfo> normalServerList = new List<ServerGroupInfo>();
        for (int i = 0; i < _groupServerList.Count; i++) {
            ServerGroupInfo serverGroup = _groupServerList[i];
            if (serverGroup.type != (int)ServerGroupType.Recommend) {
                normalServerList.Add(serverGroup);
            }
        }
        return normalServerList;
    }

    /// <summary>
    /// Returns null for ids not in the filtered list; the role list handlers use this to drop
    /// servers the player cannot see.
    /// </summary>
    public ServerInfo GetServerInfo(int serverId) {
        for (int i = 0; i < _allServerInfoList.Count; i++) {
            ServerInfo serverInfo = _allServerInfoList[i];
            if (serverInfo.id == serverId) {
                return serverInfo;
            }
        }
        return null;
    }

    public bool IsDownloadingServerList {
        get {
            return _isDownloadingServerList;
        }
    }

    public long ServerStartTime {
        get {
            return _serverStartTime;
        }
    }



    private void GetLinkUrl() {
        StartCoroutine(DownloadLinkContent());
    }

    /// <summary>
    /// Downloads a link file, then reads the entry keyed by the local app version number as a
    /// string; when its type reads "True" it asks the player, with the entry's content, whether to
    /// open the entry's url.
    /// </summary>
    private IEnumerator DownloadLinkContent() {
        ResourceDownloadManager resourceDownloadMgr = ResourceDownloadManager.Instance;
        string link_url_name = "link_url";
        string linkFile = link_url_name + ".txt";

        resourceDownloadMgr.StartDownload(linkFile, 0, "http://www.downloads.example/game/android_backup/", string.Empty);
        while (!resourceDownloadMgr.IsFinishDownload(linkFile)) {
            yield return null;
        }
        // Waits a fixed 1.5 seconds after the download ends before reading the file.
        yield return new WaitForSeconds(1.5f);
        if (resourceDownloadMgr.IsDownloadSuccess(linkFile)) {
            string progress = ResourceManager.LoadTextFile(link_url_name, ".txt", true);
            if (!string.IsNullOrEmpty(progress)) {
                JsonData infoData = JsonMapper.ToObject(progress);
                int version = AppConst.LocalAppVersion;

                JsonData temp = infoData[version.ToString()];
                if (temp["type"].ToString() == "True") {
                    _gotoUrl = temp["url"].ToString();


                    string content = temp["content"].ToString();
                    AlertMgr.Instance.OpenYesOrNoPanel(content, gotoUrl, LanUtil.GetLanStr(100801057), LanUtil.GetLanStr(100801058), true);

                }


            }


        }
    }
    string _gotoUrl;
    /// <summary>
    /// Callback of the yes/no panel; only a yes opens the url stored by DownloadLinkContent.
    /// </summary>
    private void gotoUrl(bool isYes) {
        if (isYes) {
            Application.OpenURL(_gotoUrl);
        }
    }


    // 获取公告信息
    private void GetAnnouncement() {
        // Cleared first so readers see an empty announcement until the download finishes.
        _announcement = string.Empty;
        StartCoroutine(DownloadAnnouncement());
    }

    private IEnumerator DownloadAnnouncement() {
        ResourceDownloadManager resourceDownloadMgr = ResourceDownloadManager.Instance;
        string announcementFile = "announcement.txt";
        resourceDownloadMgr.StartDownload(announcementFile, 0, AnnouncementURL, string.Empty);
        while (!resourceDownloadMgr.IsFinishDownload(announcementFile)) {
            yield return null;
        }

        yield return new WaitForSeconds(1.5f);

        if (resourceDownloadMgr.IsDownloadSuccess(announcementFile)) {
            _announcement = ResourceManager.LoadTextFile("announcement", ".txt", true);

            // Listeners are told only when the file was downloaded and has text.
            if (!string.IsNullOrEmpty(_announcement) && OnLoginAnnouncementEvent != null) {
                OnLoginAnnouncementEvent();
            }
        }
    }

    /// <summary>
    /// Starts a fresh series of tries by zeroing the count and last try time, then goes through the
    /// same path as a real drop; pending unsent messages are reported through the drop event.
    /// </summary>
    public void Reconnect() {
        _reconnectCount = 0;
        _lastReconnectTime = 0;
        OnNetDroped(UnityNetWork.Instance.FailedToSendMessageCount > 0);
    }

    /// <summary>
    /// Drops any current connection first so the connect below is not ignored as already connected.
    /// </summary>
    public void ForceConnect() {
        if (State != LoginState.Disconnect) {
            Disconnect();
        }

        ConnectGameServer();
    }

    public void ConnectGameServer() {
        if (_currentServer == null) {
            if (Global.DEBUG) {
                Debug.LogWarning("No game server selected!");
            }
            return;
        }
        Connect();
    }

    /// <summary>
    /// Ignored while already connecting or connected. A count of zero marks a connect that is not
    /// an automatic retry, so the auto-login flag and the queue of unsent messages are cleared.
    /// </summary>
    private void Connect() {
        UnityNetWork unityNetwork = UnityNetWork.Instance;
        if (unityNetwork.CurNetState == NetState.Connecting || unityNetwork.CurNetState == NetState.Connected) {
            if (Global.DEBUG) {
                Debug.LogWarning("Is already connected!");
            }

            return;
        }

        if (_reconnectCount == 0) {
            _isReconnectAutoLogin = false;
            unityNetwork.ClearFailedToSendMessage();
        }
        // A dropped socket is stopped first so StartNetWork begins from a clean state.
        if (unityNetwork.CurNetState == NetState.Droped) {
            Disconnect();
        }
        unityNetwork.IPAddress = _currentServer.ip;
        unityNetwork.Port = (int)_currentServer.port;
        unityNetwork.StartNetWork();
        if (Global.LOG) {
            Debug.Log("@@@Start connect game server at: " + Time.realtimeSinceStartup);
        }
        State = LoginState.Connecting;
    }

    /// <summary>
    /// Always tears down the connection first; the rest runs only when reconnects are enabled and
    /// no drop is already being handled.
    /// </summary>
    private void OnNetDroped(bool hasFailedToSendMessage) {
        Disconnect();

        if (!IsAutoReconnectEnabled) {
            if (Global.LOG) {
                Debug.Log(string.Format("Ignore network drop!"));
            }
            return;
        }

        if (_isHandlingNetDrop) {
            return;
        }

        _isHandlingNetDrop = true;

        bool canReconnect = IsAutoReconnect;
        if (canReconnect) {
            // A banned ip or account is not retried and the drop is reported as final, with the
            // count left as it was.
            if (LoginResult != LoginResult.BannedIp && LoginResult != LoginResult.BannedAccount) {
                if (_reconnectCallBack != null) {
                    TimerEventMgr.Instance.Cancel(_reconnectCallBack);
                    _reconnectCallBack = null;
                }

                // Waits what is left of the 2 second gap since the last try; for example a try at
                // 10.0 and a drop at 10.5 give a delay of 1.5, while a drop at 13.0 gives 0.
                float delay = Mathf.Max(RECONNECT_RETRY_DELAY - (Time.unscaledTime - _lastReconnectTime), 0);
                // The count is raised before the timer fires, so IsReconnecting already reads true
                // while the retry is pending.
                _reconnectCount++;
                _reconnectCallBack = TimerEventMgr.Instance.Add(delay, ReconnectImpl, TimeType.Unscaled);
            } else {
                canReconnect = false;
            }
        } else {
            // Tries are used up, so the count returns to zero and IsReconnecting ends; callers
            // waiting on it then see a state other than Connected.
            _reconnectCount = 0;
        }

        if (Global.LOG) {
            Debug.Log(string.Format("Net droped! Auto reconnect: {0}, Has message: {1}, Time: {2}", canReconnect, hasFailedToSendMessage, Time.realtimeSinceStartup));
        }

        if (OnNetDropedEvent != null) {
            OnNetDropedEvent(hasFailedToSendMessage, canReconnect, _isLoginReconnect);
        }

        _isHandlingNetDrop = false;
    }

    /// <summary>
    /// Decides on the first try only whether to log in again once the socket reconnects; later
    /// tries keep that decision and just connect.
    /// </summary>
    private void ReconnectImpl() {
        _reconnectCallBack = null;
        if (!_isReconnectAutoLogin && _reconnectCount == 1 && _lastState > LoginState.Connected) {
            if (_lastState == LoginState.GameStart) {
                // In-game messages are the total received minus the baseline stored at game start;
                // for example 1500 received with a baseline of 1200 gives 300.
                _inGameReceivedMessageCount = UnityNetWork.Instance.ReceivedMessageCount - _loginReceivedMessageCount;
                _isAllowRapidLogin = true;
                if (Global.LOG) {
                    Debug.Log(string.Format("Try Rapid login: {0} - {1} = {2}.", UnityNetWork.Instance.ReceivedMessageCount, _loginReceivedMessageCount, _inGameReceivedMessageCount));
                }
            } else {
                _isAllowRapidLogin = false;
            }

            _isReconnectAutoLogin = true;
            // The game starts by itself after the re-login only if the player is still on the
            // login level.
            _isAutoStartGame = LevelManager.Instance.IsLoginLevel;
        }

        if (Global.LOG) {
            Debug.Log(string.Format("@@@Start reconnect: last state: {0}, is auto login: {1}, reconnect count {2}, Time: {3}", _lastState, _isReconnectAutoLogin, _reconnectCount, Time.realtimeSinceStartup));
        }
        _lastReconnectTime = Time.unscaledTime;

        Connect();
    }

    /// <summary>
    /// Sets the state before stopping the network, so listeners see Disconnect even if stopping
    /// raises other events.
    /// </summary>
    private void Disconnect() {
        if (Global.LOG) {
            Debug.Log("@@@Disconnect game server at: " + Time.realtimeSinceStartup);
        }
        State = LoginState.Disconnect;
        UnityNetWork.Instance.StopNetWork();
    }

    /// <summary>
    /// A reconnect with auto-login sends the login request again and stays in Connected until the
    /// reply; a plain reconnect ends at once, which resends the messages that failed during the
    /// drop.
    /// </summary>
    private void OnConnectedGameServer() {
        if (Global.LOG) {
            Debug.Log("@@@Finish Connect game server, Time: " + Time.realtimeSinceStartup);
        }

        if (IsReconnecting) {
            if (_isReconnectAutoLogin) {
                State = LoginState.Connected;
                ReGameStart();
                return;
            } else {
                FinishReconnect(true);
            }
        }
        State = LoginState.Connected;
    }

    /// <summary>
    /// Ends the series of tries and lets the network resend what failed while disconnected, then
    /// tells listeners whether it worked.
    /// </summary>
    private void FinishReconnect(bool isSuccess) {
        if (Global.LOG) {
            Debug.Log(string.Format("@@@Finish reconnect, cur login state: {0}, Time: {1}", State, Time.realtimeSinceStartup));
        }
        _isReconnectAutoLogin = false;
        _reconnectCount = 0;

        UnityNetWork.Instance.ResendFailedToSendMessage();

        if (OnFinishReconnectEvent != null) {
            OnFinishReconnectEvent(isSuccess);
        }
    }


    /// <summary>
    /// Does nothing without a platform; otherwise enters PlatformLogining and hands the parameter
    /// to the platform SDK, whose result arrives in OnLogin.
    /// </summary>
    public void PlatformLogin(string param) {
        if (PlatformUtil.platform != PlatformUtil.Platform.None) {
            State = LoginState.PlatformLogining;
            if (Global.LOG) {
                Debug.Log("PlatformLogining: " + param);
            }
            PlatformUtil.Login(param);
        }
    }

    /// <summary>
    /// Called with the platform SDK result. It resets the session flags, keeps the channel data for
    /// the later game-server login, and posts a form to the login server; only the two SDK
    /// platforms proceed, any other resets the state to None.
    /// </summary>
    public void OnLogin(string userId, string channel, string token, string productCode, string channelLabel, string userName, string customParams) {

        _accountName = userId;
        _password = string.Empty;
        _loginResult = LoginResult.PlatformLoginFailed;
        _isHasPlayer = false;
        _isCreatePlayerSuccess = false;
        _isRapidLogin = false;

        switch (PlatformUtil.platform) {
            case PlatformUtil.Platform.LengJing:
            case PlatformUtil.Platform.SDK: {
                _channel = channel;
                _channelLabel = channelLabel;
                _productCode = productCode;
                _userName = userName;
                _customParams = customParams;

                StringBuilder strParam = new StringBuilder();
                strParam.Clear();
                strParam.AppendFormat("gameAlias={0}", AppConst.GAME_ALIAS);
                strParam.AppendFormat("&platformAlias={0}", channelLabel);
                // A rapid login identifies itself by the game's account id instead of the platform
                // user id.
                strParam.AppendFormat("&userId={0}", _isAllowRapidLogin ? AccountId.ToString() : userId);
                strParam.AppendFormat("&token={0}", token);
                strParam.AppendFormat("&channel={0}", channel);
                strParam.AppendFormat("&productCode={0}", productCode);
                strParam.AppendFormat("&parameter1={0}", customParams);

                if (Global.LOG) {
                    Debug.Log(string.Format("Platform OnLogin: userId={0}, channel={1}, productCode={2}", userId, channel, productCode));
                }

                State = LoginState.PlatformSDKLoginSuccess;

                if (OnPlatformLoginCheckEvent != null)
                    OnPlatformLoginCheckEvent(true);

                UnityEngine.Debug.Log("loginServerURL: " + loginServerURL);

                string ss = string.Format("{0}/login", loginServerURL);
                HttpSynRequestMgr.Instance.StartHttpRequest(ss, OnHttpLoginResult, strParam.ToString());
                break;
            }
            default: {
                State = LoginState.None;
                if (Global.DEBUG) {
                    UnityEngine.Debug.LogWarning("undefined platform: " + PlatformUtil.platform);
                }
                return;
            }
        }

        if (Global.LOG) {
            Debug.Log(string.Format("@@@Start login, auto start game: {0}, allow rapid login: {1}, received message count: {2}, Time: {3}", _isAutoStartGame, _isAllowRapidLogin, _inGameReceivedMessageCount, Time.realtimeSinceStartup));
        }
    }

    /// <summary>
    /// Handles the login server's reply; OnPlatformLoginCheckEvent(false) is raised first to end
    /// the checking step, and OnLoginResultEvent last so listeners see the user id, sign and chosen
    /// server already set.
    /// </summary>
    private void OnHttpLoginResult(bool isSuccess, string responseContent) {

        if (OnPlatformLoginCheckEvent != null)
            OnPlatformLoginCheckEvent(false);

        if (!isSuccess) {
            HttpLogMgr.SendLog(7, "验证失败!");
            if (Global.DEBUG) {
                Debug.LogWarning("platform login check result :" + isSuccess);
            }

            if (OnLoginResultEvent != null) {
                OnLoginResultEvent(LoginResult.PlatformLoginFailed);
            }
            return;
        }




        HttpLogMgr.SendLog(7, "验证成功!");
        if (Global.LOG) {
            Debug.Log("PlatformLoingCheck: response received");
        }

        JsonData json = JsonMapper.ToObject(responseContent);
        // Code 0 means success, and only then are uid, loginSign and time read from data.
        int code = (int)json["code"];

        if (code != 0) {
            string msg = (string)json["msg"];
            if (Global.DEBUG) {
                UnityEngine.Debug.LogWarning("platform login failed: " + msg);
            }
        } else {

            _userId = (string)json["data"]["uid"];
            _loginSign = (string)json["data"]["loginSign"];
            _time = (long)json["data"]["time"];
        }


        _loginResult = (LoginResult)(code == 0 ? LoginResult.PlatformLoginSuccess : LoginResult.PlatformLoginFailed);
        if (_loginResult == LoginResult.PlatformLoginSuccess) {
            State = LoginState.PlatformLoginSuccess;
            // When the cached role list belongs to another user or channel, or names a server not
            // in the list, the cache is reset for this user and the role list is fetched again;
            // otherwise the current server is chosen from the cache.
            if (!CheckLocalLastServerPlayerInfoIsValid(_userId, _channel)) {
                _lastAccountServerInfo.userId = _userId;
                _lastAccountServerInfo.channel = _channel;
                _lastAccountServerInfo.lastServerList.Clear();
                DownloadLastServer();
            } else {
                InitCurrentServer();
            }
        }
        //到最后才触发登录回调，保证了数据可用
        HttpLogMgr.SendLog(7, "下载角色列表初始化服务器结束!");
        if (OnLoginResultEvent != null) {
            OnLoginResultEvent(_loginResult);
        }
    }

    /// <summary>
    /// Plain account login for builds with no platform; it stores the credentials and continues
    /// through NormalGameStart.
    /// </summary>
    public void NormalLogin(string account, string password) {
        _accountName = account;
        _password = password;
        NormalGameStart();
    }

    /// <summary>
    /// Sends the login request for the active login type once the socket is connected, used by
    /// reconnect auto-login and by the game-start coroutine.
    /// </summary>
    private void ReGameStart() {
        if (PlatformUtil.platform == PlatformUtil.Platform.None) {
            SendNormGameStart();
        } else {
            SendPlatformGameStart();
        }
    }

    /// <summary>
    /// Clears the rapid and disabled flags for a fresh login; if not yet connected it reconnects
    /// first through GameStartCoroutine, which then sends the request.
    /// </summary>
    public void PlatformGameStart() {
        if (PlatformUtil.platform == PlatformUtil.Platform.None) {
            return;
        }
        _isAllowRapidLogin = false;
        _isAutoReconnectDisabled = false;
        _isAutoStartGame = true;
        if (_state < LoginState.Connected) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Login state {0} is mismatch, reconnect first!", _state));
            }

            StartCoroutine(GameStartCoroutine());
            return;
        }

        SendPlatformGameStart();
    }

    private void SendPlatformGameStart() {
        // Reads the client version from the global setting with id 1 for the game server login.
        GlobalSetting globalSetting = ConfigManager.Instance.GlobalSetting.GetConfigById(1);
        ReqPlatFormLoginMessage message = new ReqPlatFormLoginMessage();
        message.ServerId = _currentServer.id;
        message.UserId = _isAllowRapidLogin ? AccountId.ToString() : _userId;
        message.Channel = _channel;
        message.Token = _loginSign;
        message.ProductCode = _productCode;
        message.GameVersion = globalSetting.GameVersion;
        // MsgCount is -1 on an ordinary login and the in-game message count on a rapid one.
        message.MsgCount = _isAllowRapidLogin ? _inGameReceivedMessageCount : -1;
        message.ChannelLable = _channelLabel;
        message.Pf = _userName;
        message.PfKey = _productCode;
        message.PayToken = _customParams;
        message.Time = _time;

        // The device info goes only with the first login of a platform user on this device;
        // SaveAccount adds the name after a successful login.
        if (!_cachedAccountsList.Contains(_userId)) {
            message.PhoneInfo = _deviceInfo;
        }
        HttpLogMgr.SendLog(12, "登录游戏服务器!", message.ServerId, AccountId.ToString(), _userId);
        if (Global.LOG) {
            Debug.Log("req platform login game server");
        }
        UnityNetWork.Instance.SendMessage(message);
        State = LoginState.Logining;
    }

    /// <summary>
    /// Sets _isLoginReconnect so the simulated drop from Reconnect is retried even before login,
    /// then waits each frame until the reconnect ends; the request is sent only if the state is
    /// then Connected.
    /// </summary>
    private IEnumerator GameStartCoroutine() {
        _isLoginReconnect = true;
        Reconnect();
        while (IsReconnecting) {
            yield return null;
        }
        _isLoginReconnect = false;
        if (State != LoginState.Connected) {
            yield break;
        }

        ReGameStart();
    }

    /// <summary>
    /// Counterpart of PlatformGameStart for builds without a platform; it returns at once when a
    /// platform is active.
    /// </summary>
    public void NormalGameStart() {
        if (PlatformUtil.platform != PlatformUtil.Platform.None) {
            return;
        }

        _isAllowRapidLogin = false;
        _isAutoReconnectDisabled = false;
        _isAutoStartGame = true;
        if (_state < LoginState.Connected) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Login state {0} is mismatch, reconnect first!", _state));
            }

            StartCoroutine(GameStartCoroutine());
            return;
        }

        SendNormGameStart();
    }

    private void SendNormGameStart() {

        GlobalSetting globalSetting = ConfigManager.Instance.GlobalSetting.GetConfigById(1);
        // Result and player flags are reset before sending, so a failed or missing reply leaves
        // them in the failed state.
        _loginResult = LoginResult.PlatformLoginFailed;
        _isHasPlayer = false;
        _isCreatePlayerSuccess = false;
        _isRapidLogin = false;

        ReqLoginMessage message = new ReqLoginMessage();
        message.ServerId = _currentServer.id;
        message.Name = _accountName;
        message.Password = _password;
        message.GameVersion = globalSetting.GameVersion;
        message.MsgCount = _isAllowRapidLogin ? _inGameReceivedMessageCount : -1;

        if (!_cachedAccountsList.Contains(_accountName)) {
            message.PhoneInfo = _deviceInfo;
        }

        UnityNetWork.Instance.SendMessage(message);
        if (Global.LOG) {
            Debug.Log(string.Format("@@@Start login, auto start game: {0}, allow rapid login: {1}, received message count: {2}, Time: {3}", _isAutoStartGame, _isAllowRapidLogin, _inGameReceivedMessageCount, Time.realtimeSinceStartup));
        }
        State = LoginState.Logining;
    }

    /// <summary>
    /// Only platform builds can switch accounts; it reuses the SDK login with the SwitchAccount
    /// parameter.
    /// </summary>
    public void SwtichUserAccount() {
        if (PlatformUtil.platform != PlatformUtil.Platform.None) {
            if (Global.LOG) {
                Debug.Log("switch account");
            }
            PlatformLogin("SwitchAccount");
        }
    }

    /// <summary>
    /// Platform builds ask the SDK to log out, without calling OnLogout here; without a platform
    /// the logout finishes at once.
    /// </summary>
    public void Logout(string reason) {
        if (PlatformUtil.platform != PlatformUtil.Platform.None) {
            if (Global.LOG) {
                Debug.Log("game req logout");
            }
            PlatformUtil.Logout(reason);
        } else {
            OnLogout();
        }
    }

    public void OnLogout() {
        if (Global.LOG) {
            Debug.Log("game end logout");
        }
        State = LoginState.Logout;
        // The setter only ever raises _lastState, so it is lowered here to turn auto-reconnect off
        // for the drop caused by the disconnect that follows.
        _lastState = LoginState.Disconnect;
        Disconnect();
        State = LoginState.None;
    }

    /// <summary>
    /// Both caches are optional: a missing or empty file gives an empty account list and an empty
    /// last-account record.
    /// </summary>
    private void LoadAccount() {
        string cache = ResourceManager.LoadTextFile("Cache/AccountsCache", ".txt", true);
        if (!string.IsNullOrEmpty(cache)) {
            _cachedAccountsList = LitJson.JsonMapper.ToObject<List<string>>(cache);
        } else {
            _cachedAccountsList = new List<string>();
        }

        cache = ResourceManager.LoadTextFile("Cache/LastAccountCache", ".txt", true);
        if (string.IsNullOrEmpty(cache)) {
            _lastAccountServerInfo = new AccountServerInfo();
        } else {
            _lastAccountServerInfo = LitJson.JsonMapper.ToObject<AccountServerInfo>(cache);
        }
    }

    /// <summary>
    /// Records the logged-in name, then stores the last user id (the account name without a
    /// platform, the platform uid otherwise) with the password for the next guest login.
    /// </summary>
    private void SaveAccount() {
        if (!_cachedAccountsList.Contains(_accountName)) {
            _cachedAccountsList.Add(_accountName);
        }

        string cache = LitJson.JsonMapper.ToJson(_cachedAccountsList);
        ResourceManager.SaveTextFile("Cache/AccountsCache", cache, ".txt");

        if (PlatformUtil.platform == PlatformUtil.Platform.None) {
            _lastAccountServerInfo.userId = _accountName;
        } else {
            _lastAccountServerInfo.userId = _userId;
        }
        _lastAccountServerInfo.password = _password;
        cache = LitJson.JsonMapper.ToJson(_lastAccountServerInfo);
        ResourceManager.SaveTextFile("Cache/LastAccountCache", cache, ".txt");
    }

    /// <summary>
    /// Merges the main player's server, id, name and level into the last-account record and the
    /// game log cache when a player exists, then writes the record either way.
    /// </summary>
    private void SaveServerPlayerInfo() {
        if (GameManager.Instance != null) {
            MainPlayer mainPlayer = GameManager.Instance.MainPlayer;
            if (mainPlayer != null) {
                _lastAccountServerInfo.UpdateLastPlayerInfo(
                    mainPlayer.PlayerInfo.ServerId,
                    mainPlayer.PlayerInfo.PlayerId,
                    mainPlayer.PlayerInfo.PlayerName,
                    mainPlayer.PlayerInfo.PlayerLevel);

                GameLogCacheManager.Instance.UpdateLastLoginPlayer(mainPlayer.PlayerInfo.PlayerName, mainPlayer.PlayerInfo.PlayerLevel, mainPlayer.PlayerInfo.ServerId);
                GameLogCacheManager.Instance.UpdateMaxLevelPlayer(mainPlayer.PlayerInfo.PlayerName, mainPlayer.PlayerInfo.PlayerLevel, mainPlayer.PlayerInfo.ServerId);
            }
        }
        string cache = LitJson.JsonMapper.ToJson(_lastAccountServerInfo);
        ResourceManager.SaveTextFile("Cache/LastAccountCache", cache, ".txt");
    }

    /// <summary>
    /// The record is valid only for the same user and channel and only when every listed server is
    /// still in the filtered server list; an empty server list passes.
    /// </summary>
    private bool CheckLocalLastServerPlayerInfoIsValid(string userId, string channel) {
        if (_lastAccountServerInfo.userId != _userId || _lastAccountServerInfo.channel != _channel) {
            return false;
        }

        List<ServerPlayerShortInfo> serverPlayerInfoList = _lastAccountServerInfo.lastServerList;
        for (int i = 0; i < serverPlayerInfoList.Count; i++) {
            if (GetServerInfo(serverPlayerInfoList[i].serverId) == null) {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Does nothing when lastServerCacheURL is empty; otherwise posts the game alias, channel, user
    /// id and device id to fetch the user's role list.
    /// </summary>
    private void DownloadLastServer() {
        if (string.IsNullOrEmpty(lastServerCacheURL)) {
            return;
        }
        StringBuilder strParam = new StringBuilder();
        strParam.Clear();
        strParam.AppendFormat("gameAlias={0}", AppConst.GAME_ALIAS);
        strParam.AppendFormat("&channelKey={0}", _channel);
        strParam.AppendFormat("&account={0}", _userId);
        strParam.AppendFormat("&deviceId={0}", SystemInfo.deviceUniqueIdentifier);
        if (Global.LOG) {
            Debug.Log("Req Last Server: " + strParam.ToString());
        }
        HttpSynRequestMgr.Instance.StartHttpRequest("http://www.downloads.example/interface-accountinfo/roleList", DownloadLastServerFinish, strParam.ToString());
    }

    private void DownloadLastServerFinish(bool isSuccess, string content) {
        if (!isSuccess) {
            if (Global.DEBUG) {
                Debug.LogWarning("failed download last server information");
            }
            return;
        }
        if (Global.LOG) {
            Debug.Log("last server player: " + content);
        }
        if (!string.IsNullOrEmpty(content)) {
            JsonData json = JsonMapper.ToObject(content);
            int code = (int)json["code"];
            string msg = (string)json["msg"];
            // This service reports success with code 1, unlike the login server's 0; data holds a
            // JSON text of the role entries.
            if (code != 1) {
                if (Global.DEBUG) {
                    Debug.LogWarning("download last server error code: " + code + " msg: " + msg);
                }
                return;
            }

            string result = (string)json["data"];
            if ((result == null) || (result.Length <= 0))
                return;
            List<ServerPlayerShortInfo> serverPlayerInfoList = LitJson.JsonMapper.ToObject<List<ServerPlayerShortInfo>>(result);
            // Keeps only roles on servers the player can see, replacing the list that
            // OnHttpLoginResult cleared.
            _lastAccountServerInfo.lastServerList.Clear();
            for (int i = 0; i < serverPlayerInfoList.Count; i++) {
                if (GetServerInfo(serverPlayerInfoList[i].serverId) != null) {
                    _lastAccountServerInfo.lastServerList.Add(serverPlayerInfoList[i]);
                }
            }
        } else {
            if (Global.DEBUG) {
                Debug.LogWarning("last server player information empty");
            }
            return;
        }
        InitCurrentServer();
    }

    /// <summary>
    /// Needs a parsed server list and runs to the end once. It selects the server last played on
    /// when it is still listed; otherwise the first server of the special-review group when only
    /// that group is shown, else of the recommend group.
    /// </summary>
    private void InitCurrentServer() {
        if (_isInitedCurrentServer) {
            Debug.Log("InitCurrentServer 1");
            return;
        }
        if (_allServerInfoList.Count == 0) {
            Debug.Log("InitCurrentServer 2");
            return;
        }
        List<ServerPlayerShortInfo> serverPlayerInfoList = _lastAccountServerInfo.lastServerList;
        if (serverPlayerInfoList.Count <= 0 || !SelectServerById(serverPlayerInfoList[0].serverId)) {
            Debug.Log("InitCurrentServer 3");
            ServerGroupInfo serverGroupInfo = GetSpecficServerGroup(_isOnlyShowSpecialGroup ? ServerGroupType.SpecialReview : ServerGroupType.Recommend);
            _currentServer = serverGroupInfo.serverList[0];
            if (OnCurrentServerChangeEvent != null) {
                OnCurrentServerChangeEvent();
            }
        }
        // The last server is taken from the role list even when the current server was chosen by
        // the fallback, and is null if that server is gone.
        if (serverPlayerInfoList.Count > 0) {
            _lastServer = GetServerInfo(serverPlayerInfoList[0].serverId);
        }

        _isInitedCurrentServer = true;
    }

    /// <summary>
    /// Saves the player record when the app goes to the background after login, in case it is not
    /// resumed.
    /// </summary>
    private void OnApplicationPause(bool pauseStatus) {
        if (pauseStatus && State >= LoginState.LoginSuccess) {
            SaveServerPlayerInfo();
        }
    }

    private void OnApplicationQuit() {
        if (State >= LoginState.LoginSuccess) {
            SaveServerPlayerInfo();
        }
    }

    /// <summary>
    /// A request is sent only in LoginSuccessNoPlayer or CreatingPlayer, or while the network is
    /// dropped; any other state triggers a reconnect and returns false. It also returns false when
    /// a player already exists.
    /// </summary>
    public bool CreatePlayer(string name) {

        HttpLogMgr.SendLog(1, "发送创角!");
        if (_state != LoginState.LoginSuccessNoPlayer && _state != LoginState.CreatingPlayer && UnityNetWork.Instance.CurNetState != NetState.Droped) {
            if (Global.DEBUG) {
                Debug.LogWarningFormat("Login state {0} is mismatch, ignore create player request!", _state);
            }
            Reconnect();
            return false;
        }

        if (_isHasPlayer) {
            if (Global.DEBUG) {
                Debug.LogWarning("Already have player!");
            }
            return false;
        }

        ReqCreatePlayerMessage message = new ReqCreatePlayerMessage();
        message.Name = name;
        UnityNetWork.Instance.SendMessage(message);
        if (Global.DEBUG) {
            Debug.LogFormat("@@@Start create player, Time: {0}", Time.realtimeSinceStartup);
        }
        State = LoginState.CreatingPlayer;
        return true;
    }

    /// <summary>
    /// Device data serialized to JSON and sent as PhoneInfo or used as a guest account name.
    /// </summary>
    public struct DeviceInfo {
        public string uniqueIdentifier;
        public string deviceModel;
        public string operatingSystem;
        public int systemMemorySize;
    }

    private void GetDeviceInfo() {
        DeviceInfo deviceInfo = new DeviceInfo();
        deviceInfo.uniqueIdentifier = SystemInfo.deviceUniqueIdentifier;
        deviceInfo.deviceModel = SystemInfo.deviceModel;
        deviceInfo.operatingSystem = SystemInfo.operatingSystem;
        deviceInfo.systemMemorySize = SystemInfo.systemMemorySize;
        _deviceInfo = LitJson.JsonMapper.ToJson(deviceInfo);
    }

    private void ResLoginResult(Message msg) {
        ResLoginResultMessage message = msg as ResLoginResultMessage;
        // The server's IsSuccess value is offset by 2 to map onto the LoginResult enum.
        _loginResult = (LoginResult)(message.IsSuccess + 2);
        _isHasPlayer = message.HavePlayer == 0 ? false : true;
        _isRapidLogin = message.Type == 1;
        _accountId = message.AccountId;
        _platformId = message.AccountName;
        _roleCreateTime = message.CreateTime;
        _gangLeaderAccountName = message.GangLeaderAccountName;
        bool isSuccess = _loginResult == LoginResult.GameServerLoginSuccess;
        // On failure a pending reconnect ends unsuccessfully and the state drops back to Connected
        // so a new login can be sent on the same socket.
        if (!isSuccess) {
            HttpLogMgr.SendLog(1, "游戏服登录失败!");
            if (IsReconnecting) {
                FinishReconnect(isSuccess);
            }
            State = LoginState.Connected;
        } else { 
            // Marks a login made by reconnect auto-login after the game had started.
            _isReconnectLogin = _isReconnectAutoLogin && _lastState == LoginState.GameStart;
            // An account with no player ends the reconnect here; one with a player ends it in
            // ResGameStart.
            if (IsReconnecting && !_isHasPlayer) {
                FinishReconnect(true);
            }
            SaveAccount();
            State = _isHasPlayer ? LoginState.LoginSuccess : LoginState.LoginSuccessNoPlayer;


        }


        HttpLogMgr.SendLog(1, string.Format("游戏服登录成功!是否有角色->{0}", _isHasPlayer), _currentServer.id, _accountId.ToString());

        if (OnLoginResultEvent != null) {
            OnLoginResultEvent(_loginResult);
        }

        // Server info is requested after every login reply, success or not; ResServerInfoMessage
        // stores the open time.
        ReqServerInfo();
        if (Global.LOG) {
            Debug.Log(string.Format("@@@Finish login, result: {0}, have player: {1}, is reconnect login: {2}, is rapid login: {3}, Time: {4}", isSuccess, _isHasPlayer, _isReconnectLogin, _isRapidLogin, Time.realtimeSinceStartup));
        }
    }

    private void ReqServerInfo() {
        HttpLogMgr.SendLog(10, "拉取服务器开服信息!");
        ReqServerInfoMessage message = new ReqServerInfoMessage();
        UnityNetWork.Instance.SendMessage(message);
    }

    private void ResServerInfoMessage(Message message) {

        HttpLogMgr.SendLog(11, "拉取服务器开服信息完成!");
        ResServerInfoMessage msg = message as ResServerInfoMessage;
        _serverStartTime = msg.ServerOpenTime;
    }

    private void ResCreatePlayer(Message msg) {
        HttpLogMgr.SendLog(1, "创角返回!");
        ResCreatePlayerResultMessage message = msg as ResCreatePlayerResultMessage;
        // ErrId maps directly onto CreatePlayerResult; only Success marks the player created and
        // moves on to LoginSuccess.
        CreatePlayerResult result = (CreatePlayerResult)message.ErrId;
        _isCreatePlayerSuccess = result == CreatePlayerResult.Success;
        _isHasPlayer = _isCreatePlayerSuccess;
        Debug.LogWarningFormat("@@@Finish create player: success {0} time -> {1}", _isCreatePlayerSuccess, Time.realtimeSinceStartup);
        State = _isCreatePlayerSuccess ? LoginState.LoginSuccess : LoginState.LoginSuccessNoPlayer;
        if (OnFinishCreatePlayerEvent != null) {
            OnFinishCreatePlayerEvent(result);
        }
    }

    private void ResGameStart(Message msg) {
        HttpLogMgr.SendLog(1, "resGameStart!");
        UnityNetWork unityNetwork = UnityNetWork.Instance;
        // After an ordinary re-login the failed messages are dropped; after a rapid login they are
        // kept so FinishReconnect resends them.
        if (IsReconnecting) {
            if (!_isRapidLogin) {
                unityNetwork.ClearFailedToSendMessage();
            }
            FinishReconnect(true);
        }

        // Stores the received count at game start, the baseline for the in-game count of a later
        // rapid login.
        _loginReceivedMessageCount = unityNetwork.ReceivedMessageCount;
        State = LoginState.GameStart;

        if (Global.LOG) {
            Debug.LogFormat("@@@Game start, Time -> {0} ", Time.realtimeSinceStartup);
        }
    }

    private void ReqGuestLogin() {
        ReqGuestLoginMessage message = new ReqGuestLoginMessage();
        UnityNetWork.Instance.SendMessage(message);
    }


    private void ResGuestLogin(Message msg) {

    }

    /// <summary>
    /// Turns auto-reconnect off first so the disconnect that follows is not retried. Type 3 offers
    /// only quitting the client; the other types show a tip, defaulting to the close-server text,
    /// and log out on confirm.
    /// </summary>
    private void ResCloseGameServerMsg(Message msg) {
        _isAutoReconnectDisabled = true;

        ResCloseGameServerMessage message = msg as ResCloseGameServerMessage;

        if (message.Type == 3) {
            AlertMgr.Instance.OpenYesPanel(LanUtil.GetLanStr(2205), ExitClient);
            return;
        }
        string msgTip = LanUtil.GetLanStr(5615);
        switch ((CloseGameServerResult)message.Type) {
            case CloseGameServerResult.CloseServer:
                msgTip = LanUtil.GetLanStr(5615);
                break;
            case CloseGameServerResult.AccountConflicting:
                msgTip = LanUtil.GetLanStr(5626);
                break;
            case CloseGameServerResult.BannedAccount:
                msgTip = LanUtil.GetLanStr(5627);
                break;
        }
        AlertMgr.Instance.OpenYesPanel(msgTip, Logout);
    }

    private void Logout(bool yesOrNo) {
        Logout(string.Empty);
    }

    private void ExitClient(bool yesOrNo) {
        Application.Quit();
    }

    /// <summary>
    /// Logs in as a guest with the saved credentials, or with the device info JSON as the account
    /// name when none are saved.
    /// </summary>
    public void GuestLogin() {
        _isGuestLogin = true;
        if (string.IsNullOrEmpty(_lastAccountServerInfo.userId)) {
            OnGuestLogin(_deviceInfo, string.Empty, true);
        } else {
            OnGuestLogin(_lastAccountServerInfo.userId, _lastAccountServerInfo.password, true);
        }
    }

    /// <summary>
    /// If the socket is not connected yet it reconnects through GuestLoginCoroutine, which calls
    /// back here once connected; the credentials are stored only on the call that sends.
    /// </summary>
    public void OnGuestLogin(string accountName, string password, bool isAutoStartGame = true, string param = "") {
        Debug.Log("LoginManager Login:" + param);
        _isAllowRapidLogin = false;
        _isAutoReconnectDisabled = false;
        if (_state < LoginState.Connected) {
            if (Global.DEBUG) {
                Debug.LogWarning(string.Format("Login state {0} is mismatch, reconnect first!", _state));
            }
            StartCoroutine(GuestLoginCoroutine(accountName, password, isAutoStartGame, param));
            return;
        }
        _accountName = accountName;
        _password = password;
        _isAutoStartGame = isAutoStartGame;

        DoGuestLogin();
    }


    private IEnumerator GuestLoginCoroutine(string accountName, string password, bool isAutoStartGame, string param) {
        _isLoginReconnect = true;
        Reconnect();
        while (IsReconnecting) {
            yield return null;
        }
        _isLoginReconnect = false;
        if (State != LoginState.Connected) {
            yield break;
        }
        OnGuestLogin(accountName, password, isAutoStartGame, param);
    }

    /// <summary>
    /// Same request as SendNormGameStart, built from the stored guest credentials.
    /// </summary>
    public void DoGuestLogin() {
        GlobalSetting globalSetting = ConfigManager.Instance.GlobalSetting.GetConfigById(1);
        _loginResult = LoginResult.PlatformLoginFailed;
        _isHasPlayer = false;
        _isCreatePlayerSuccess = false;
        _isRapidLogin = false;

        ReqLoginMessage message = new ReqLoginMessage();
        message.ServerId = _currentServer.id;
        message.Name = _accountName;
        message.Password = _password;
        message.GameVersion = globalSetting.GameVersion;
        message.MsgCount = _isAllowRapidLogin ? _inGameReceivedMessageCount : -1;
        if (!_cachedAccountsList.Contains(_accountName)) {
            message.PhoneInfo = _deviceInfo;
        }

        UnityNetWork.Instance.SendMessage(message);
        if (Global.LOG) {
            Debug.Log(string.Format("@@@Start login, auto start game: {0}, allow rapid login: {1}, received message count: {2}, Time: {3}", _isAutoStartGame, _isAllowRapidLogin, _inGameReceivedMessageCount, Time.realtimeSinceStartup));
        }
        State = LoginState.Logining;
    }

}
