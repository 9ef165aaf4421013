/*
 * Drives the main scene's top-level panel: the arrows that move between the Home, Prepare and
 * battle scenes, the chat preview view, delayed notice effects, and a service button with its
 * new-message marker. Awake wires the panel to its own OpenClosePanel and to GameManager events
 * for added limit-time challenges, daily mission resets and chat preview changes. Start adds the
 * MainSceneManager scene-change event, and OnDestroy removes all of these. Notices that arrive
 * while the panel is closed are held in two flags and played by OnPanelFinishOpen after their
 * configured delays. The static Instance points at this panel from a complete Awake until
 * OnDestroy.
 */
using UnityEngine;


[RequireComponent(typeof(OpenClosePanel))]
public class MainScenePanel : MonoBehaviour {
    private static MainScenePanel _instance;
    public UIPlayTween preBtn;
    public UIPlayTween nextBtn;
    public UISprite labRaise;
    public UISprite labFight;
    public UISprite labStory;
    public OpenClosePanel chatView;
    public float delayShowChallengeEffect;

    public OneTimeEffect noticeNewLimitTimeChallengeEffect;

    public float delayShowResetDailyMissionEffect;
    public OneTimeEffect noticeResetDailyMissionEffect;
    private OpenClosePanel _openClose;
    public GameObject showTips;
    /// <summary>
    /// Set when a notice arrives while the panel is closed. OnPanelFinishOpen clears it and
    /// schedules the effect, so several notices while closed produce one effect.
    /// </summary>
    private bool _isShowNewLimitTimeChallengeNotice = false;
    private bool _isShowDailyMissionResetNotice = false;
    public GameObject ServiceGo;
    public GameObject ServiceHit;
    public static MainScenePanel Instance
    {
        get { return _instance; }
    }
    void Awake() {
        if (preBtn == null || nextBtn == null || labRaise == null || labFight == null || 
            labStory == null || 
            noticeNewLimitTimeChallengeEffect == null || noticeResetDailyMissionEffect == null || chatView==null) {
            if (Global.DEBUG) {
                Debug.LogWarning("MainScenePanel not bind properly!");
            }

            // On a missing binding nothing is subscribed and Instance stays unset, so OnDestroy
            // checks _openClose before unsubscribing.
            return;
        }

        _openClose = GetComponent<OpenClosePanel>();
        _openClose.OnOpenStartEvent += OnPanelStartOpen;
        _openClose.OnOpenFinishedEvent += OnPanelFinishOpen;

        GameManager gameMgr = Singleton<GameManager>.Instance;
        gameMgr.LimitTimeChallengeMgr.OnChallengeUpdateEvent += OnLimitTimeChallengeUpdate;
        gameMgr.DailyMgr.OnResetDailyMissionEvent += OnResetDailyMission;

        gameMgr.ChatMgr.OnHasPreviewChatStateChangedEvent += OnHasPreviewChatStateChanged;
        UIEventListener.Get(ServiceGo).onClick = ServiceBtnClick;
        _instance = this;
        SetServiceHitState();
    }
    void Start() {
        MainSceneManager sceneMgr = MainSceneManager.Instance;
        sceneMgr.OnSceneChangedEvent += OnSceneChanged;
    }

    void OnDestroy() {
        if (_openClose) {    
            _openClose.OnOpenStartEvent -= OnPanelStartOpen;
            _openClose.OnOpenFinishedEvent -= OnPanelFinishOpen;
        }
        
        MainSceneManager sceneMgr = MainSceneManager.Instance;
        if (sceneMgr != null) {
            sceneMgr.OnSceneChangedEvent -= OnSceneChanged;
        }

        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null) {
            gameMgr.LimitTimeChallengeMgr.OnChallengeUpdateEvent -= OnLimitTimeChallengeUpdate;
            gameMgr.DailyMgr.OnResetDailyMissionEvent -= OnResetDailyMission;
            gameMgr.ChatMgr.OnHasPreviewChatStateChangedEvent -= OnHasPreviewChatStateChanged;
        }
        _instance = null;
    }

    void OnPanelStartOpen(object param) {
        UpdateArrowsState();

        if (showTips != null && showTips.GetComponent<MainControlIcon>() != null)
        {
            showTips.GetComponent<MainControlIcon>().Showtips();
        }        

        // At each open the chat view follows the preview state: it is shown when ChatMgr has a
        // message and closed otherwise.
        bool hasInfo = Singleton<GameManager>.Instance.ChatMgr.HasPreviewInfo;
        if (hasInfo) {
            // 濡傛灉鏈夊彲鎾斁鐨勪俊鎭氨鎵撳紑锛屽惁鍒欎笉鎵撳紑锛屽浜庡叾瀹冨幓鍔ㄦ€佹墦寮€鎵撳紑璧勬簮閮芥樉绀虹殑鎯呭喌鎶婃墦寮€鐨勬椂鏈烘帹鍚庡埌wilcomeStart灞曠ず鐨勬椂鍊?
            chatView.OpenPanel();
        } else {
            chatView.ClosePanel();
        }

        MainSceneManager mainScene = MainSceneManager.Instance;
        Singleton<GameManager>.Instance.AppNoticHelpMgr.HomeSceneLoaded();
    }

    void OnHasPreviewChatStateChanged() {
        // Ignored while this panel is closed, because OnPanelStartOpen checks the state again on
        // the next open. This path only opens the chat view and never closes it.
        if (!_openClose.IsOpened) {
            return;
        }

        bool hasInfo = Singleton<GameManager>.Instance.ChatMgr.HasPreviewInfo;
        if (hasInfo) {
            chatView.OpenPanel();
        }
    }

    void OnPanelFinishOpen() {
        // Each flag is cleared before its effect is scheduled, so a later open does not play the
        // same notice again.
        if (_isShowNewLimitTimeChallengeNotice) {
            _isShowNewLimitTimeChallengeNotice = false;
            Singleton<TimerEventMgr>.Instance.Add(delayShowChallengeEffect, PlayNewLimitTimeChallengeEffect, TimeType.Unscaled);
        }

        if (_isShowDailyMissionResetNotice) {
            _isShowDailyMissionResetNotice = false;
            Singleton<TimerEventMgr>.Instance.Add(delayShowResetDailyMissionEffect, PlayResetDailyMissionEffect, TimeType.Unscaled);
        }
    }

    public void GotoPreScene() {
        MainSceneManager mainScene = MainSceneManager.Instance;
        MoveToPreScene();
    }

    private void MoveToPreScene() {
        // Always returns to Home, whatever the current scene is.
        SceneSingleton<MainSceneUIManager>.Instance.MoveToScene(SceneType.Home, false, 0);
       
        HideArrows();
    }

    void MoveToNextScene() {
        MainSceneManager mainScene = MainSceneManager.Instance;

        SceneType curSceneType = mainScene.CurSceneType;
        SceneType destSceneType = SceneType.Prepare;
        int param1 = 0;
        // Home leads to Prepare with param 0, and Prepare leads to BattleScene with the current
        // battle scene id. Any other scene falls back to Prepare with 0.
        if (curSceneType == SceneType.Home) {
            destSceneType = SceneType.Prepare;
        } else if (curSceneType == SceneType.Prepare) {
            destSceneType = SceneType.BattleScene;
            param1 = mainScene.CurBattleSceneId;
        }

        SceneSingleton<MainSceneUIManager>.Instance.MoveToScene(destSceneType, false, param1);
        // The arrows stay hidden during the move. OnSceneChanged brings them back once a Home or
        // Prepare scene is entered.
        HideArrows();
    }

    public void GotoNextScene() {
        MainSceneManager mainScene = MainSceneManager.Instance;
        MoveToNextScene();
    }

    void OnSceneChanged(bool isLeave) {
        // Only arrivals update the arrows; leave events are ignored.
        if (isLeave) {
            return;
        }

        SceneType curSceneType = MainSceneManager.Instance.CurSceneType;

        if (curSceneType == SceneType.Home || curSceneType == SceneType.Prepare) {
            UpdateArrowsState();
        }
    }

    void HideArrows() {
        // 棣栭〉鍙兘纭巼锛屼笅涓€涓満鏅瀹氬湪鍩庨晣
        preBtn.gameObject.SetActive(false);
        nextBtn.gameObject.SetActive(false);
    }

    void UpdateArrowsState() {
        SceneType curSceneType = MainSceneManager.Instance.CurSceneType;

        // Home has no previous scene, so only the next arrow is tweened in, along with the fight
        // label. Prepare shows both arrows with the story label. Any other scene hides both arrows
        // and leaves the labels as they are.
        if (curSceneType == SceneType.Home) {
            preBtn.gameObject.SetActive(false);
            nextBtn.PlayForward();
            labFight.gameObject.SetActive(true);
            labStory.gameObject.SetActive(false);
        } else if (curSceneType == SceneType.Prepare) {
            preBtn.PlayForward();
            nextBtn.PlayForward();

            labFight.gameObject.SetActive(false);
            labStory.gameObject.SetActive(true);
            
        } else {
            preBtn.gameObject.SetActive(false);
            nextBtn.gameObject.SetActive(false);
        }
    }

    void OnLimitTimeChallengeUpdate(LimitTimeChallengeInfoIns challengeInfo, LimitTimeChallengeUpdateType type) {
        // Only added challenges raise a notice.
        if (type != LimitTimeChallengeUpdateType.Add) {
            return;
        }

        // An open panel plays the effect after delayShowChallengeEffect. A closed one records it
        // for OnPanelFinishOpen.
        if (_openClose.IsOpened) {
            _isShowNewLimitTimeChallengeNotice = false;
            Singleton<TimerEventMgr>.Instance.Add(delayShowChallengeEffect, PlayNewLimitTimeChallengeEffect, TimeType.Unscaled);
        } else {
            _isShowNewLimitTimeChallengeNotice = true;
        }
    }

    void PlayNewLimitTimeChallengeEffect() {
        noticeNewLimitTimeChallengeEffect.ForcePlayEffect();
    }

    void OnResetDailyMission() {
        // Follows the same defer-or-schedule rule as the challenge notice, with its own delay and
        // flag.
        if (_openClose.IsOpened) {
            _isShowDailyMissionResetNotice = false;
            Singleton<TimerEventMgr>.Instance.Add(delayShowResetDailyMissionEffect, PlayResetDailyMissionEffect, TimeType.Unscaled);
        } else {
            _isShowDailyMissionResetNotice = true;
        }
    }

    void PlayResetDailyMissionEffect() {
        noticeResetDailyMissionEffect.ForcePlayEffect();
    }

    private void SetServiceHitState()
    {
        // The marker mirrors SDKConnector.IsHaveNewHFMsg as it is at the moment of the call.
        if (ServiceHit != null)
            ServiceHit.SetActive(SDKConnector.IsHaveNewHFMsg);
    }
    public void OnAiHelpStateChange()
    {
        // Public entry that refreshes the marker after the service state changes.
        SetServiceHitState();
    }
    void ServiceBtnClick(GameObject go)
    {
        Debug.Log("ServiceBtnClick");
        // The flag is cleared before the service opens. The marker itself changes only when
        // SetServiceHitState runs again.
        SDKConnector.IsHaveNewHFMsg = false;
        SDKConnector.OpenService();
    }
}
