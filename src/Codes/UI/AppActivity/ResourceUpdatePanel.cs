/*
 * Shows the progress of a resource download and lets the player claim a reward after it. The panel
 * mirrors the state of GameUpdate.ResourceUpdateManager and the force-update and reward flags of
 * GameSubPackManager. Awake wires the buttons and the open event, and Start subscribes to both
 * managers' events. Most handlers do nothing while the panel is closed, so opening it rebuilds the
 * whole view from the managers' current values. Progress events start a remaining-time timer, and
 * a Finished state cancels it. Buttons hand control back to GameSubPackManager to restart,
 * continue over mobile data, or request the reward.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Awake fetches OpenClosePanel with no null check, so this attribute guarantees the component is
/// present.
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class ResourceUpdatePanel : MonoBehaviour
{
    public UIGrid rewardGrid;
    public ItemIconInfo templateReward;
    public UIButton rewardBtn;
    public UISprite rewardSpr;
    public UIButton closeBtn;

    public UILabel stateLab;

    public GameObject confirmObj;                                      //确认框
    public UILabel confirmLab;
    public UIButton confirmBtn;

    public GameObject resourceUpdateRoot;
    public GameObject progressObj;                                    //资源更新进度信息
    public UISlider progressSlider;
    public UILabel progressDesLab;
    public UILabel waitNoticeLab;                           //剩余时间
    public UILabel pauseGameLab;                                      //游戏暂停提示

    public GameObject noWifiObj;
    public UILabel updateSizeLab;
    public UIButton continueUpdateBtn;
    public UIButton openWifiBtn;

    public GameObject filesErrorObj;
    public UITextList filesContentLab;
    public UIButton reUpdateBtn;
    public UIButton copyBtn;

    /// <summary>
    /// Notice texts and format strings set on the component: downLoadProgress takes two arguments
    /// (current and total MB), while updateSizeDesc and waitNoticeDesc take one each; a placeholder
    /// beyond those counts makes string.Format throw.
    /// </summary>
    public string resourceFileListFailed;
    public string updatePatchFailed;
    public string noFreeSpaceFailed;
    public string downLoadProgress;
    public string updateSizeDesc;
    public string waitNoticeDesc;
    public string waitDefaultNotice;
    public string continueGameNotice;
    public string pauseGameNotice;
    /// <summary>
    /// Indexed by (int)state, so it needs one entry per ResourceUpdateState value in enum order; a
    /// shorter list throws when a later state arrives.
    /// </summary>
    public List<string> resourceUpdateStateDes;

    private OpenClosePanel _openClosePanel;
    /// <summary>
    /// Non-null only while the remaining-time timer is registered: it is created on the first
    /// progress event and cancelled and nulled on Finished or in Destroy.
    /// </summary>
    private TimerEvent _timer;
    /// <summary>
    /// Pool of reward icons that only grows; unused icons are hidden, not destroyed.
    /// </summary>
    private List<ItemIconInfo> _rewardItemList = new List<ItemIconInfo>();
      
    public void Awake()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelOpenStart;

        // The scene template becomes slot 0, so UpdateReward clones only from the second reward
        // onward.
        _rewardItemList.Add(templateReward);

        EventDelegate.Add(closeBtn.onClick, ClosePanel);
        EventDelegate.Add(reUpdateBtn.onClick, ReResourceUpdate);
        EventDelegate.Add(confirmBtn.onClick, OnSimpleNoticeConfirm);
        EventDelegate.Add(continueUpdateBtn.onClick, OnContinueUpdate);
        EventDelegate.Add(openWifiBtn.onClick, OnOpenWifi);
        EventDelegate.Add(rewardBtn.onClick, OnGeReward);

        // Starts hidden; EnableCloseBtn decides visibility once the panel opens.
        closeBtn.gameObject.SetActive(false);
    }

    private void Start()
    {
        // The resource manager is null-checked here, while GameSubPackManager is used directly.
        var resourUpdateMgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        if (resourUpdateMgr != null)
        {
            resourUpdateMgr.OnResourUpdateStateChangedEvent += OnResourUpdateStateChanged;
            resourUpdateMgr.OnResourceUpdateProgressEvent += OnResourceUpdateProgress;
        }
        else
        {
            Debug.LogWarning("resourUpdateMgr is null");
        }

        var subPackMgr = Singleton<GameSubPackManager>.Instance;
        subPackMgr.OnStartUpdateEvent += OnStartUpdate;
        subPackMgr.OnReceiveRewardEvent += OnReceiveReward;
        subPackMgr.OnRewardStateEvent += OnRewardState;
        subPackMgr.OnContinueGameEvent += OnContinueGame;
    }

    /// <summary>
    /// Removes the handlers listed here from both managers and cancels the timer; it is an ordinary
    /// public method, so the panel's owner has to call it.
    /// </summary>
    public void Destroy()
    {
        var resourUpdateMgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        if (resourUpdateMgr != null)
        {
            resourUpdateMgr.OnResourUpdateStateChangedEvent -= OnResourUpdateStateChanged;
            resourUpdateMgr.OnResourceUpdateProgressEvent -= OnResourceUpdateProgress;
        }

        var subPackMgr = Singleton<GameSubPackManager>.Instance;
        if (subPackMgr != null)
        {
            subPackMgr.OnStartUpdateEvent -= OnStartUpdate;
            subPackMgr.OnReceiveRewardEvent -= OnReceiveReward;
            subPackMgr.OnRewardStateEvent -= OnRewardState;
        }

        if (_timer != null)
        {
            _timer.Cancel();
            _timer = null;
        }
    }

    /// <summary>
    /// Because the state and reward handlers ignore events while the panel is closed, opening
    /// refreshes rewards, the close-button rule and the full state view from current values.
    /// </summary>
    private void OnPanelOpenStart(object param)
    {
        UpdateReward();
        EnableCloseBtn();
        UpdateResourceUpdateState(Singleton<GameUpdate.ResourceUpdateManager>.Instance.UpdateState);
    }
    /// <summary>
    /// A new update can change the force-update or continue flags, so the close-button rule is
    /// recomputed.
    /// </summary>
    private void OnStartUpdate(bool isForce)
    {
        if (!_openClosePanel.IsOpened)
            return;
        EnableCloseBtn();
    }

    /// <summary>
    /// Refreshes the claim button first, then fills the reward list only if UIManager reports that
    /// the RewardPanel opened.
    /// </summary>
    private void OnReceiveReward()
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateRewardState();

        var  uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel, false))
        {
            var rewardPanelComp = uiMgr.GetPanel(PanelType.RewardPanel);
            var rewardPanel = rewardPanelComp.GetComponent<RewardPanel>();
            rewardPanel.UpdateReward(Singleton<GameSubPackManager>.Instance.RewardList);
        }
    }

    private void OnRewardState()
    {
        if (!_openClosePanel.IsOpened)
            return;
        UpdateRewardState();
    }
    
    /// <summary>
    /// Clones the template until the pool matches the reward count. For example, a pool of 1 and 3
    /// rewards yields 2 clones; if later there are 2 rewards, the third icon is hidden.
    /// </summary>
    private void UpdateReward()
    {
        List<ItemInfo> rewardList = Singleton<GameSubPackManager>.Instance.RewardList;
        for (int i = _rewardItemList.Count; i < rewardList.Count; i++)
        {
            var oriTrans = templateReward.transform;
            // The clone takes the template's world pose, then is reparented; localRotation is
            // copied and scale reset to one so it matches its siblings under the grid.
            var item = UnityEngine.Object.Instantiate<ItemIconInfo>(templateReward, oriTrans.position, oriTrans.rotation);
            var transform = item.transform;
            transform.localRotation = oriTrans.localRotation;
            transform.SetParent(rewardGrid.transform);
            transform.localScale = Vector3.one;
            
            _rewardItemList.Add(item);
        }
        for (int i = 0; i < _rewardItemList.Count; i++)
        {
            var icon = _rewardItemList[i];
            if (i < rewardList.Count)
            {
                var info = rewardList[i];
                icon.SetItem(info.ItemId, info.ItemCount);
                icon.gameObject.SetActive(true);
            }
            else
                icon.gameObject.SetActive(false);
        }
        // Asks the grid to lay out its children again, since icons were added or toggled.
        rewardGrid.repositionNow = true;

        UpdateRewardState();
    }

    /// <summary>
    /// With no rewards, the button is hidden. If HasReward is false, it is disabled and greyed.
    /// Otherwise, it is enabled and shown in normal colour only once all resources updated
    /// successfully.
    /// </summary>
    private void UpdateRewardState()
    {
        var mgr = Singleton<GameSubPackManager>.Instance;
        var rewardList = mgr.RewardList;
        if (rewardList.Count > 0)
        {
            rewardBtn.gameObject.SetActive(true);              
            if (!mgr.HasReward)
            {
                rewardBtn.enabled = false;
                rewardSpr.CustomMaterial = Singleton<UIManager>.Instance.DesaturateMaterial;
            }
            else
            {
                rewardBtn.enabled = mgr.AllResourceUpdateSuccessed;
                rewardSpr.CustomMaterial = mgr.AllResourceUpdateSuccessed ? null : Singleton<UIManager>.Instance.DesaturateMaterial;
                
            }
        }
        else
            rewardBtn.gameObject.SetActive(false);
    }

    private void ClosePanel()
    {
        _openClosePanel.Close();
    }

    /// <summary>
    /// A forced update shows the button only after every resource succeeded or the player chose to
    /// continue; a non-forced update always shows it.
    /// </summary>
    private void EnableCloseBtn()                        //关闭按钮显示规则（有关闭按钮才能关闭面板）
    {
        var mgr = Singleton<GameSubPackManager>.Instance;
        bool forceUpdate = mgr.IsForceUpdate;

        if (mgr.IsForceUpdate)
        {
            if (mgr.AllResourceUpdateSuccessed || mgr.ContinueGame)                //资源更新完或继续游戏
            {
                closeBtn.gameObject.SetActive(true);
            }
            else
                closeBtn.gameObject.SetActive(false);
        }
        else
        {
            closeBtn.gameObject.SetActive(true);
        }

        pauseGameLab.text = mgr.ContinueGame ? continueGameNotice : pauseGameNotice;
    }

    private void OnResourUpdateStateChanged(GameUpdate.ResourceUpdateState state)
    {
        if (!_openClosePanel.IsOpened)
            return;

        UpdateResourceUpdateState(state);
    }

    /// <summary>
    /// Bytes become MB by dividing by 1024 twice. For example, 52,428,800 bytes of a
    /// 209,715,200-byte total gives 50 of 200 MB, so the slider reads 0.25. Unlike the other
    /// handlers, this one runs even while the panel is closed.
    /// </summary>
    private void OnResourceUpdateProgress(long curDownloadByte, int curLoadingCount)
    {
        float curMBnum = curDownloadByte / 1024f / 1024f;
        GameUpdate.ResourceUpdateManager mgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        float updateAllMBnum = mgr.NeedUpdateAllSize / 1024f / 1024f;
        progressDesLab.text = string.Format(downLoadProgress, curMBnum, updateAllMBnum );

        progressSlider.value = curMBnum / updateAllMBnum;

        // Only one timer is registered; later progress events reuse it.
        if (_timer == null)
            _timer = Singleton<TimerEventMgr>.Instance.Add(1, UpdateRemainTime, 0, 1, TimeType.Unscaled);         
    }

    /// <summary>
    /// Sets the button straight from the flag, without the force-update check in EnableCloseBtn.
    /// </summary>
    private void OnContinueGame(bool continueGame)
    {
        closeBtn.gameObject.SetActive(continueGame);
        pauseGameLab.text = continueGame ? continueGameNotice : pauseGameNotice;
    }

    /// <summary>
    /// Listing or verifying shows the root with every sub-view hidden. Updating shows only the
    /// progress view. Finished picks one view per result, and results not handled here leave the
    /// views unchanged.
    /// </summary>
    private void UpdateResourceUpdateState(GameUpdate.ResourceUpdateState state)
    {
        stateLab.text = resourceUpdateStateDes[(int)state];
        if (state == GameUpdate.ResourceUpdateState.ReourceListUpdating || state == GameUpdate.ResourceUpdateState.ReourceListVerifying)
        {
            resourceUpdateRoot.SetActive(true);
            progressObj.SetActive(false);
            noWifiObj.SetActive(false);
            filesErrorObj.SetActive(false);
            confirmObj.SetActive(false);
        }
        else if (state == GameUpdate.ResourceUpdateState.Updating)
        {
            resourceUpdateRoot.SetActive(true);
            noWifiObj.SetActive(false);
            filesErrorObj.SetActive(false);
            confirmObj.SetActive(false);

            progressObj.SetActive(true);           
            ShowResourceUpdateProgress();
        }
        else if (state == GameUpdate.ResourceUpdateState.Finished)
        {
            resourceUpdateRoot.SetActive(true);
            GameUpdate.ResourceUpdateManager mgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
            GameUpdate.ResourceUpdateResult result = mgr.UpdateResult;
            if (result == GameUpdate.ResourceUpdateResult.NetworkNotReachable)
            {
                noWifiObj.SetActive(false);
                filesErrorObj.SetActive(false);
                ShowSimpleNoticeConfirm(updatePatchFailed);
            }
            else if (result == GameUpdate.ResourceUpdateResult.NetworkOnlyReachableViaWWAN)
            {
                filesErrorObj.SetActive(false);
                confirmObj.SetActive(false);
                ShowWifiNotice();
            }
            else if (result == GameUpdate.ResourceUpdateResult.NoFreeSpace)
            {
                noWifiObj.SetActive(false);
                filesErrorObj.SetActive(false);
                ShowSimpleNoticeConfirm(noFreeSpaceFailed);
            }
            else if (result == GameUpdate.ResourceUpdateResult.ReourceListVerifyFailed)
            {
                noWifiObj.SetActive(false);
                filesErrorObj.SetActive(false);
                ShowSimpleNoticeConfirm(resourceFileListFailed);
            }
            else if (result == GameUpdate.ResourceUpdateResult.UpdatingResourceFailed)
            {
                noWifiObj.SetActive(false);
                confirmObj.SetActive(false);
                ShowFileErrorList();
            }
            else if (result == GameUpdate.ResourceUpdateResult.OK)
            {
                 // Success shows the close button regardless of the force rule and refreshes the
                 // claim button, which now depends on AllResourceUpdateSuccessed.
                 closeBtn.gameObject.SetActive(true);
                 progressObj.SetActive(false);
                 noWifiObj.SetActive(false);
                 filesErrorObj.SetActive(false);
                 confirmObj.SetActive(false);
                 UpdateRewardState();
            }

            // The timer stops on every Finished result, not just OK; the next progress event
            // registers a new one.
            if (_timer != null)
            {
                _timer.Cancel();
                _timer = null;
            }
        }
    }

    private void ShowSimpleNoticeConfirm(string notice)
    {
        confirmObj.SetActive(true);
        confirmLab.text = notice;
    }

    private void ShowWifiNotice()
    {
        noWifiObj.SetActive(true);
        GameUpdate.ResourceUpdateManager mgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        float allMBnum = mgr.NeedUpdateAllSize / 1024f / 1024f;
        updateSizeLab.text = string.Format(updateSizeDesc, allMBnum);
    }

    private void ShowFileErrorList()
    {
        filesErrorObj.SetActive(true);
        var sb = Global.defaultStringBuilder;
        sb.Clear();
        List<string> fileErrorMsgList = Singleton<GameUpdate.ResourceUpdateManager>.Instance.FileErrorMsgList;
        // Clearing first keeps failures from accumulating across retries; each message becomes one
        // entry ending in a newline.
        filesContentLab.Clear();
        for(int i=0;i<fileErrorMsgList.Count;i++)
            filesContentLab.Add(string.Format("{0}\n",fileErrorMsgList[i]));
    }

    /// <summary>
    /// Fills the progress view from the manager's current totals, so it is populated on entering
    /// Updating before the next progress event; the wait label shows the default text until the
    /// timer ticks.
    /// </summary>
    private void ShowResourceUpdateProgress()
    {        
        progressObj.SetActive(true);
        GameUpdate.ResourceUpdateManager mgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        long curMBnum = mgr.CurrentUpdateAllSize;
        float updateAllMBnum = mgr.NeedUpdateAllSize / 1024f / 1024f;
        progressDesLab.text = string.Format(downLoadProgress, curMBnum, updateAllMBnum);
        progressSlider.value = curMBnum / updateAllMBnum;
        waitNoticeLab.text = waitDefaultNotice;
    }

    private void UpdateRemainTime()
    {
        GameUpdate.ResourceUpdateManager mgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        // A remaining time of 0 shows the default notice; any other value is formatted through
        // TimeToString2.
        int remainTime = mgr.GetRemaintTime();
        if (remainTime == 0)
            waitNoticeLab.text = waitDefaultNotice;
        else
            waitNoticeLab.text = string.Format(waitNoticeDesc, StringBuilderExtension.TimeToString2(remainTime));
    }

    /// <summary>
    /// Acts only in the Finished state: a failed network or failed list verification restarts the
    /// update, lack of space quits the application, and other results do nothing.
    /// </summary>
    private void OnSimpleNoticeConfirm()
    {
        GameUpdate.ResourceUpdateManager mgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        GameUpdate.ResourceUpdateState state = mgr.UpdateState;
        if (state == GameUpdate.ResourceUpdateState.Finished)
        {
            GameUpdate.ResourceUpdateResult result = mgr.UpdateResult;
            if (result == GameUpdate.ResourceUpdateResult.NetworkNotReachable || result == GameUpdate.ResourceUpdateResult.ReourceListVerifyFailed)
            {
                Singleton<GameSubPackManager>.Instance.StartUpdate();
            }
            else if (result == GameUpdate.ResourceUpdateResult.NoFreeSpace)
                Application.Quit();
        }       
    }

    /// <summary>
    /// Proceeds with the pending update over mobile data.
    /// </summary>
    private void OnContinueUpdate()
    {
        Singleton<GameSubPackManager>.Instance.ContinueStartUpdateByVia();
    }

    /// <summary>
    /// Restarts the update through StartUpdate, the same call the re-update button makes.
    /// </summary>
    private void OnOpenWifi()
    {
        Singleton<GameSubPackManager>.Instance.StartUpdate();
    }

    private void ReResourceUpdate()
    {
        Singleton<GameSubPackManager>.Instance.StartUpdate();
    }

    /// <summary>
    /// The reward arrives later through OnReceiveReward, which refreshes the button and opens the
    /// RewardPanel.
    /// </summary>
    private void OnGeReward()
    {
        Singleton<GameSubPackManager>.Instance.ReqReward();
    }
}
