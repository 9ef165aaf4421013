/*
 * Drives the in-game resource download and its completion reward. BackgroundUpdate or ForceUpdate
 * sets the mode, and StartUpdate posts a version query. The reply, or the cached version on any
 * failure, is handed to ResourceUpdateManager, whose state changes come back to
 * OnResourUpdateStateChanged. There, force mode opens the progress panel; a network failure with
 * the panel closed starts a polling timer that retries on LAN; and success either asks for a
 * restart or announces the reward. The reward is available only when the server's init message
 * flagged it and the update succeeded, and either server reply to a claim clears it. Init builds
 * the config that StartUpdate needs, so nothing here works when updates are disabled.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using GameUpdate;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Object = UnityEngine.Object;

public class AllResourceUpdateManager : GameSystem
{
    private bool _isForceUpdate;
    private bool _hasReward;
    
    private List<ItemInfo> _rewardList = new List<ItemInfo>();

    /// <summary>
    /// Filled from the version server reply, or from AppConst.ServerGameVersionCache when the
    /// request or parsing fails.
    /// </summary>
    private GameVersion _serverGameVersion;
    
    public event Callback<bool> OnStartUpdateEvent;
    private TimerEvent _timer;
    public event Callback OnRewardStateEvent;
    public event Callback OnReceiveRewardEvent;
    
    public event Callback OnRewardNoticeEvent;
    private bool _isChecked;

    private bool _allResourceUpdateSuccessed;
    /// <summary>
    /// Created only in Init, so StartUpdate and the version request depend on Init having run with
    /// updates enabled.
    /// </summary>
    private LhslGameUpdateConfig _config;
    private bool _isOldPlayer;
    public bool IsForceUpdate
    {
        get { return _isForceUpdate; }
        private set
        {
            if (_isForceUpdate == value) { return; }
            _isForceUpdate = value;
        }
    }

    public List<ItemInfo> RewardList { get { return _rewardList; } }
    public bool HasReward { get { return _hasReward; } }
    public bool AllResourceUpdateSuccessed { get { return _allResourceUpdateSuccessed; } }
    public AllResourceUpdateManager()
    {
        // Protocol handlers are registered even when updates are disabled, which is why Destroy
        // removes them before its own disabled check.
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResGetResourceUpdateRewardMessage += ResGetResourceUpdateRewardMsg;
        protocol.OnResResourceUpdateRewardInitMessage += ResResourceUpdateRewardInitMsg;
    }


    public override void Init()
    {
        if (AppConst.IsDisableUpdate) { return; }
        _config = new LhslGameUpdateConfig();
        _config.InitConfig();
        ResourceUpdateManager.Instance.OnResourUpdateStateChangedEvent +=
            OnResourUpdateStateChanged;
        Singleton<GameManager>.Instance.MainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;
        Singleton<GameManager>.Instance.Mission.OnLevelRecordChangedEvent += OnLevelRecordChanged;
        LevelManager levelManager = Singleton<LevelManager>.Instance;
        levelManager.LevelStartEvent += LevelStart;
        // This gates ReqReward: no reward can be requested until a download run finishes
        // successfully.
        _allResourceUpdateSuccessed = false;
    }


    private void LevelStart()
    {
        if (!Singleton<LevelManager>.Instance.IsMainLevel) { return; }
        CheckUpdate();
    }

    public override void Destroy()
    {
        base.Destroy();
        UnityNetWork unityNetWork = Singleton<UnityNetWork>.Instance;
        if (unityNetWork != null)
        {
            Protocol protocol = unityNetWork.Protocol;
            protocol.OnResGetResourceUpdateRewardMessage -= ResGetResourceUpdateRewardMsg;
            protocol.OnResResourceUpdateRewardInitMessage -= ResResourceUpdateRewardInitMsg;
        }
        // The remaining handlers were only attached in Init when updates are enabled, so the same
        // check guards their removal.
        if (AppConst.IsDisableUpdate) { return; }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
            gameManager.Mission.OnLevelRecordChangedEvent -= OnLevelRecordChanged;
        }
        LevelManager levelManager = Singleton<LevelManager>.Instance;
        if (levelManager != null)
        {
            levelManager.LevelStartEvent -= LevelStart;
        }
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit) { return; }
    }

    private void ResGetResourceUpdateRewardMsg(Message message)
    {
        ResGetResourceUpdateRewardMessage msg = message as ResGetResourceUpdateRewardMessage;
        // Result 0 is a successful claim; result 1 means the reward state changed elsewhere; both
        // clear the local flag.
        if (msg.Result == 0)//领取成功
        {
            _hasReward = false;
            if (OnReceiveRewardEvent != null) { OnReceiveRewardEvent(); }
            if (OnRewardStateEvent != null) { OnRewardStateEvent(); }
        }
        else if (msg.Result == 1)//状态改变
        {
            _hasReward = false;
            if (OnRewardStateEvent != null) { OnRewardStateEvent(); }
        }
        else
        {
            if (Global.DEBUG) { Debug.LogWarning("ResGetResourceUpdateRewardMessage result error: " + msg.Result); }
        }
    }

    private void ResResourceUpdateRewardInitMsg(Message message)
    {
        ResResourceUpdateRewardInitMessage msg = message as ResResourceUpdateRewardInitMessage;
        // A server state of 0 means the reward is still unclaimed.
        _hasReward = msg.State == 0;
        _rewardList = msg.GetRewardList();
        if (OnRewardStateEvent != null) { OnRewardStateEvent(); }
    }

    private void CheckUpdate()
    {
        if (_isChecked) { return; }
        _isChecked = true;
    }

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


    private void DownloadServerGameVerion()
    {
        // The shared builder is cleared first because other code may have left text in it.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        sb.AppendFormat("gameAlias={0}", _config.GameAlias);
        sb.AppendFormat("&channelKey={0}", _config.Channel);
        sb.AppendFormat("&country={0}", _config.Country);
        sb.AppendFormat("&deviceId={0}", _config.DeviceId);
        sb.AppendFormat("&appVersion={0}", _config.LocalAppVersion);
        var content = sb.ToString();
        Debug.LogFormat("AppConst.GameVersionUrl:{0} postContent:{1}", AppConst.GameVersionUrl, content);
        // The parameters are posted as a form-style body rather than appended to the URL.
        Singleton<HttpSynRequestMgr>.Instance.StartHttpRequest(AppConst.GameVersionUrl, OnDownloadedGameVersion, content);
    }

    private void OnDownloadedGameVersion(bool isSuccess, string content)
    {
        // The cached version is set first so that UpdateResource has a value even when the request
        // fails or the parse throws.
        _serverGameVersion = AppConst.ServerGameVersionCache;
        try
        {
            if (!isSuccess || string.IsNullOrEmpty(content))
            {
                Debug.LogWarning("failed download game version server");
            }

            var data = JObject.Parse(content);
            var code = (int) data["code"];
            if (code != 0)
            {
                Debug.LogWarning("download game version server error: " + code);
            }
            else
            {
                var serverVer = (string) data["data"];
                // The "data" field carries JSON as a string; backslashes are stripped before
                // deserializing into GameVersion.
                _serverGameVersion = JsonConvert.DeserializeObject<GameVersion>(serverVer.Replace("\\", string.Empty));
            }
        }
        catch (System.Exception e)
        {
            Debug.LogWarning("download game version server exception:" + e);
        }
        finally
        {
            // Runs on success, server error and exception alike, so a resource update always
            // starts after the version query returns.
            UpdateResource();
        }
    }

    public void StartUpdate()
    {
        // Folders are created before any download so that ResourceUpdateManager can write package
        // files.
        _config.CreateAllPackageFolder();
        DownloadServerGameVerion();
    }

    public void UpdateResource()
    {
        // The resource list file name comes from whichever version was resolved, server or cached,
        // and the config built in Init.
        ResourceUpdateManager.Instance.Init(this._serverGameVersion.GetResourceListFileName(), _config);
        ResourceUpdateManager.Instance.StartResourceUpdate(null);
    }

    private void OnResourUpdateStateChanged(ResourceUpdateState state)
    {
        ResourceUpdateManager updateManager = ResourceUpdateManager.Instance;
        if (state == ResourceUpdateState.Updating)
        {
            // When there are no files to fetch, the panel stays closed and no start event fires.
            if (updateManager.NeedUpdateCount > 0)
            {
                if (IsForceUpdate)
                {
                    Debug.LogFormat("AllResourceUpdateManager NeedUpdateCount:{0}", updateManager.NeedUpdateCount);
                    Singleton<UIManager>.Instance.OpenPanel(PanelType.ResourceUpdatePanel, false);
                    Debug.Log("begin debug updateListFile----------------------");
                    Debug.Log("end debug updateListFile-----------------------------");
                }
                if (OnStartUpdateEvent != null) OnStartUpdateEvent(IsForceUpdate);
            }
        }
        else if (state == ResourceUpdateState.Finished)
        {
            ResourceUpdateResult updateResult = updateManager.UpdateResult;
            // Failure still raises the start event so listeners can refresh their update status.
            if (updateResult != ResourceUpdateResult.Success)
            {
                if (OnStartUpdateEvent != null) { OnStartUpdateEvent(IsForceUpdate); }

                //自动检测连接状态
                if (updateResult == ResourceUpdateResult.NetworkOnlyReachableViaWWAN ||
                    updateResult == ResourceUpdateResult.NetworkNotReachable)
                {
                    // Polling starts only when the progress panel is closed; with the panel open,
                    // the user handles retries there.
                    if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
                    {
                        // Any existing timer is cancelled before a new one is added, so at most
                        // one polling timer runs.
                        if (_timer != null)
                        {
                            _timer.Cancel();
                            _timer = null;
                            _timer = Singleton<TimerEventMgr>.Instance.Add(2, CheckUpdateResult, 0, 2, TimeType.Unscaled);//自动检测资源更新
                        }
                        else
                        {
                            _timer = Singleton<TimerEventMgr>.Instance.Add(2, CheckUpdateResult, 0, 2, TimeType.Unscaled);//自动检测资源更新
                        }
                    }
                }
            }
            else
            {
                // The retry timer is stopped because there is nothing left to retry.
                _allResourceUpdateSuccessed = true;
                if (_timer != null)
                {
                    _timer.Cancel();
                    _timer = null;
                }
                // A restart is requested only when at least one file was downloaded and every
                // needed file succeeded.
                if (_isOldPlayer && updateManager.NeedUpdateCount == updateManager.UpdateSuccessCount && updateManager.UpdateSuccessCount > 0)
                {
                    Singleton<AlertMgr>.Instance.OpenYesPanel("更新完成请重启游戏", ExitGame);
                }
                else if (OnRewardNoticeEvent != null)
                {
                    OnRewardNoticeEvent();
                }
            }
        }
    }

    /// <summary>
    /// The button value is ignored; any choice on the single-button alert quits.
    /// </summary>
    private void ExitGame(bool yesOrNo)
    {
        Application.Quit();//更新完成后退出游戏
    }


    /// <summary>
    /// 领取奖励
    /// </summary>
    public void ReqReward()
    {
        // Both the server flag and a successful local update are required, matching how the reward
        // is granted.
        if (!_hasReward || !_allResourceUpdateSuccessed) { return; }
        ReqGetResourceUpdateRewardMessage msg = new ReqGetResourceUpdateRewardMessage();
        Singleton<UnityNetWork>.Instance.SendMessage(msg, false);
    }

    /// <summary>
    /// Timer callback for network failures; stops polling as soon as the progress panel opens.
    /// </summary>
    private void CheckUpdateResult()
    {
        if (!Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
        {
            ResourceUpdateManager updateManager = ResourceUpdateManager.Instance;
            ResourceUpdateState _updateState = updateManager.UpdateState;
            ResourceUpdateResult _updateResult = updateManager.UpdateResult;
            if (_updateState == ResourceUpdateState.Finished)
            {
                //自动检测连接状态
                if (_updateResult == ResourceUpdateResult.NetworkNotReachable ||
                    _updateResult == ResourceUpdateResult.NetworkOnlyReachableViaWWAN)
                {
                    // Only a LAN connection triggers a retry; mobile data keeps the timer waiting
                    // for the next check.
                    if (UnityEngine.Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)//WIFI
                    {
                        ResourceUpdateManager.Instance.StartResourceUpdate(null);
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

    private void OnPlayerAttributeChanged(PlayerAttributeType type, int value)
    {
        if (type != PlayerAttributeType.Level || _allResourceUpdateSuccessed) { return; }
        int level = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.PlayerLevel;
        ResourceUpdateSetting config = Singleton<ConfigManager>.Instance.ResourceUpdateSetting.GetConfigById(1);
    }

    private void OnLevelRecordChanged()
    {
    }


    /// <summary>
    /// Called to resume a force update: if the download is still running, it switches to force mode
    /// and shows the panel; if it finished with a failure, it reruns the full version query and
    /// download.
    /// </summary>
    public void ContinueForceUpdate()
    {
        if (AppConst.IsDisableUpdate) { return; }
        //还处于模式为更新模式,继续更新
        ResourceUpdateManager updateManager = ResourceUpdateManager.Instance;
        ResourceUpdateState _updateState = updateManager.UpdateState;
        ResourceUpdateResult _updateResult = updateManager.UpdateResult;
        if (_updateState == ResourceUpdateState.Updating)
        {
            _isForceUpdate = true;
            if (!UIManager.Instance.IsPanelOpend(PanelType.ResourceUpdatePanel))
            {
                Singleton<UIManager>.Instance.OpenPanel(PanelType.ResourceUpdatePanel, false);
            }
            if (OnStartUpdateEvent != null) OnStartUpdateEvent(IsForceUpdate);
        }
        else if (_updateState == ResourceUpdateState.Finished && _updateResult != ResourceUpdateResult.Success)
        {
            //网络异常
            ForceUpdate();
        }
    }
}
