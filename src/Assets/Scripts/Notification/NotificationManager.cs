/*
 * Decides which local reminders to schedule when the app goes to the background or quits, using
 * flags that system-unlock events set and the initial login resets. It subscribes to the game
 * manager's login and unlock events only once the game initializer raises its init event. It
 * records that subscription in _isRegister so teardown unsubscribes only what was added. On pause
 * or quit it first clears pending notifications and then schedules them. Scheduling is gated first
 * by the public IsShowNotification switch and then by the per-feature flags.
 */
using UnityEngine;

public class NotificationManager : Singleton<NotificationManager>
{
    private bool _isShowNotification;
    private bool _isShowCookNotification;
    private bool _isShowArena;

    /// <summary>
    /// True only between OnGameInit and the unsubscribe in OnDestroy, so teardown never detaches
    /// GameManager handlers that were never attached.
    /// </summary>
    private bool _isRegister;

    private void RegisterNotificationService()
    {

    }

    protected override void Awake()
    {
        base.Awake();
        RegisterNotificationService();
        ClearLocalNotification();

        // Subscribing to GameManager events is deferred to OnGameInit, which runs when this event
        // fires.
        Singleton<GameInitializer>.Instance.GameInitEvent += OnGameInit;
    }

    protected override void OnDestroy()
    {
        GameInitializer gameInitializer = Singleton<GameInitializer>.Instance;
        // The null check keeps teardown from throwing if the initializer singleton is no longer
        // available.
        if (gameInitializer != null)
        {
            gameInitializer.GameInitEvent -= OnGameInit;
        }      
        
        if (_isRegister)
        {
            GameManager gameManager = Singleton<GameManager>.Instance;
            if (gameManager != null)
            {
                gameManager.GameLoginEvent -= OnGameLogin;
                gameManager.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
            }
            _isRegister = false;
        }

        base.OnDestroy();
    }

    private void OnGameInit()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.GameLoginEvent += OnGameLogin;
        gameManager.SystemUnLockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;
        _isRegister = true;
    }

    /// <summary>
    /// 登陆回调，账号切换时会调用
    /// </summary>
    private void OnGameLogin(bool isInit)
    {
        // Only the initial login resets the feature flags; later calls leave them as they are.
        if (!isInit)
        {
            return;
        }

        // After login both flags stay false until unlock events raised afterwards turn them back
        // on.
        _isShowCookNotification = false;
        _isShowArena = false;

        ClearLocalNotification();
    }

    /// <summary>
    /// Unity事件（Android/iOS）
    /// 
    /// 切到后台
    /// </summary>
    private void OnApplicationPause(bool isPaused)
    {
        // Clearing runs on both pause and resume, so resuming drops whatever was scheduled when
        // the app went to the background; only pausing schedules again.
        ClearLocalNotification();
        if (isPaused)
        {             
            ScheduleLocalNotification();           
        }
    }

    /// <summary>
    /// Unity事件（win）
    /// 
    /// 退出游戏
    /// </summary>
    private void OnApplicationQuit()
    {
        ClearLocalNotification();
        ScheduleLocalNotification();
    }

    /// <summary>
    /// 推送本地通知
    /// </summary>
    private void ScheduleLocalNotification()
    {
        // This master switch comes from IsShowNotification; when it is false, nothing is scheduled
        // whatever the per-feature flags say.
        if (!_isShowNotification)
        {
            return;
        }
        if (_isShowCookNotification)
        {
            ScheduleCookNotification();
        }
        if (_isShowArena)
        {
            ScheduleArenaNotification();
        }
    }

    /// <summary>
    /// 清空通知
    /// </summary>
    private void ClearLocalNotification()
    {
    }


    /// <summary>
    /// 处理系统解锁通知
    /// </summary>
    private void OnSystemUnlockStateChanged(SystemType systemType, bool isUnlock, int offset)
    {
        // Lock events are ignored, so once a flag is set it stays true until the next initial
        // login; system types other than Cook and Arena change nothing.
        if (!isUnlock)
        {
            return;
        }

        if (systemType == SystemType.Cook)
        {
            _isShowCookNotification = true;
        }
        else if (systemType == SystemType.Arena)
        {
            _isShowArena = true;
        }
    }

    //本地推送
    //炼丹通知
    private void ScheduleCookNotification()
    {
        //6000    伙伴吃饱啦，快来炼丹房开启道破天机吧
        string alertBody = LanUtil.GetLanStr(6000);
    }

    //竞技场通知
    private void ScheduleArenaNotification()
    {
        //6002    今日体力已恢复满啦，可以去挑战竞技场，来向上天宣战啦
        string alertBody = LanUtil.GetLanStr(6002);
    }

    private void ScheduleLocalNotification(string alertBody, float hour, bool isRepeatDay)
    {
    }

    public bool IsShowNotification
    {
        get { return _isShowNotification; }
        set { _isShowNotification = value; }
    }
}
