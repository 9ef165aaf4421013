/*
 * Shows a small indicator over the app activity for sub-package resource updates. Awake hides all
 * three parts, wires the button to open the update panel, subscribes to GameSubPackManager's start
 * and reward events, and shows the notice at once if a reward is pending. Subscription to
 * ResourceUpdateManager's state and progress events waits until the first update start and is
 * guarded by _isRegistEvent, so Destroy removes those handlers only when they were added. Progress
 * events write a whole-percent label, and the finished state either hides the notice or raises the
 * exclamation tag.
 */
using UnityEngine;

/// <summary>
/// 应用活动上面的资源更新小图标
/// </summary>
public class ResourceUpdateIcon : MonoBehaviour
{
    public GameObject UpdateNoticeObj;
    public UIButton openUpdatePanelBtn;
    public UILabel progressLab;
    public GameObject noticeTag;

    /// <summary>
    /// Set once OnStartUpdate subscribes to ResourceUpdateManager; it stops repeated starts from
    /// adding duplicate handlers and tells Destroy whether those handlers need removing.
    /// </summary>
    private bool _isRegistEvent;

    public void Awake()
    {
        UpdateNoticeObj.gameObject.SetActive(false);
        noticeTag.gameObject.SetActive(false);
        progressLab.gameObject.SetActive(false);

        EventDelegate.Add(openUpdatePanelBtn.onClick, OnOpenResourceUpdatePanel);

        var subPackManager = Singleton<GameSubPackManager>.Instance;
        subPackManager.OnStartUpdateEvent += OnStartUpdate;
        subPackManager.OnRewardNoticeEvent += OnRewardNotice;
        subPackManager.OnRewardStateEvent += OnRewardState;

        CheckReward();
    }

    /// <summary>
    /// Public and also run from OnDestroy; the null checks cover teardown when a manager singleton
    /// is already gone, and resetting the flag lets a later start subscribe again.
    /// </summary>
    public void Destroy()
    {
        var subPackManager = Singleton<GameSubPackManager>.Instance;
        if (subPackManager != null)
        {
            subPackManager.OnStartUpdateEvent -= OnStartUpdate;
            subPackManager.OnRewardNoticeEvent -= OnRewardNotice;
            subPackManager.OnRewardStateEvent -= OnRewardState;
        }

        if (_isRegistEvent)
        {
            var resourceUpdateManager = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
            if (resourceUpdateManager != null)
            {
                resourceUpdateManager.OnResourUpdateStateChangedEvent -= OnResourUpdateStateChanged;
                resourceUpdateManager.OnResourceUpdateProgressEvent -= OnResourceUpdateProgress;
            }
        }
        _isRegistEvent = false;
    }

    private void OnDestroy()
    {
        Destroy();
    }

    /// <summary>
    /// Only ever turns elements on: with a reward the notice shows, and the label shows only while
    /// not every resource update has succeeded.
    /// </summary>
    private void CheckReward()
    {
        var subPackManager = Singleton<GameSubPackManager>.Instance;
        if (subPackManager.HasReward)
        {
            UpdateNoticeObj.gameObject.SetActive(true);          
            progressLab.gameObject.SetActive(!subPackManager.AllResourceUpdateSuccessed);
        }
    }

    

    /// <summary>
    /// With a reward the notice stays visible; without one, notice and label both follow
    /// AllResourceUpdateSuccessed, so true hides both and false shows both.
    /// </summary>
    private void OnRewardNotice()
    {
        var subPackManager = Singleton<GameSubPackManager>.Instance;
        if (subPackManager.HasReward)
        {
            UpdateNoticeObj.gameObject.SetActive(true);
            progressLab.gameObject.SetActive(!subPackManager.AllResourceUpdateSuccessed);
        }
        else
        {
            progressLab.gameObject.SetActive(!subPackManager.AllResourceUpdateSuccessed);
            UpdateNoticeObj.gameObject.SetActive(!subPackManager.AllResourceUpdateSuccessed);
        }
    }

    /// <summary>
    /// Applies the same visibility rule as OnRewardNotice.
    /// </summary>
    private void OnRewardState()
    {
        var subPackManager = Singleton<GameSubPackManager>.Instance;
        if (subPackManager.HasReward)
        {
            UpdateNoticeObj.gameObject.SetActive(true);
            progressLab.gameObject.SetActive(!subPackManager.AllResourceUpdateSuccessed);
        }
        else
        {
            progressLab.gameObject.SetActive(!subPackManager.AllResourceUpdateSuccessed);
            UpdateNoticeObj.gameObject.SetActive(!subPackManager.AllResourceUpdateSuccessed);
        }
    }

    private void OnStartUpdate(bool isForce)
    {
        UpdateNoticeObj.gameObject.SetActive(true);
        progressLab.gameObject.SetActive(true);
        // Resets the label to a zero percent string so stale progress from an earlier run is not
        // shown.
        progressLab.text = string.Format("{0:P0}",0);
        if (!_isRegistEvent)
        {
            var resourceUpdateManager = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
            resourceUpdateManager.OnResourUpdateStateChangedEvent += OnResourUpdateStateChanged;
            resourceUpdateManager.OnResourceUpdateProgressEvent += OnResourceUpdateProgress;
            _isRegistEvent = true;
        }

        
    }

    /// <summary>
    /// Any state other than Finished clears the tag; on Finished, OK hides the whole notice, and
    /// any other result shows the tag while the notice stays up.
    /// </summary>
    private void OnResourUpdateStateChanged(GameUpdate.ResourceUpdateState state)
    {
        GameUpdate.ResourceUpdateManager mgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        //资源列表更新完成，该icon显示是否有资源更新失败，有资源更新失败则图标需显示叹号，成功则关闭该图标
        if (state == GameUpdate.ResourceUpdateState.Finished)
        {
            GameUpdate.ResourceUpdateResult result = mgr.UpdateResult;
            if (result == GameUpdate.ResourceUpdateResult.OK)
                UpdateNoticeObj.SetActive(false);
            else
                noticeTag.SetActive(true);
        }
        else
            noticeTag.SetActive(false);
    }

    private void OnResourceUpdateProgress(long curDownloadByte, int curLoadingCount)
    {
        // Both sizes are scaled to MB the same way, so the ratio is unchanged: 50 MB of 200 MB
        // gives 0.25, which "{0:P0}" shows as 25 %.
        float curMBnum = curDownloadByte / 1024f / 1024f;
        GameUpdate.ResourceUpdateManager mgr = Singleton<GameUpdate.ResourceUpdateManager>.Instance;
        float updateAllMBnum = mgr.NeedUpdateAllSize / 1024f / 1024f;
        progressLab.text = string.Format("{0:P0}",(curMBnum / updateAllMBnum));
    }

    private void OnOpenResourceUpdatePanel()
    {
        var uiManager = Singleton<UIManager>.Instance;
        uiManager.OpenPanel(PanelType.ResourceUpdatePanel);
    }
}
