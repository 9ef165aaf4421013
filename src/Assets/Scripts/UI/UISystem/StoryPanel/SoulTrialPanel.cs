/*
 * Runs the main soul trial screen. On open it marks the system as current, shows or hides the
 * opponent, and enables the restart button except in the Reward state. It also opens the level
 * subpanel and refreshes the remaining count, the trial name and the mop controls. Start hooks
 * many manager events, and each handler returns early while the panel is closed. When the state
 * turns Ready, the level panel closes and a timed sequence runs: the hide tween, then the warning
 * effect, then the opponent's details and the oppenentAppear callbacks. The buttons lead home, to
 * a confirmed restart, to the shop, or to mopping.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class SoulTrialPanel : MonoBehaviour
{
    private OpenClosePanel _openClosePanel;
    public OpenClosePanel soulTrialLevel;
    public UIButton btnHome;
    public UIButton btnAgain;
    public UIButton btnShop;
    public UIButton btnMop;

    public UILabel labelMop;
    public GameObject mopRoot;
 
    public UILabel labRemain;
    public UILabel labSoulTrialName;

    // 关卡山脉
    public Animator soulTrialWall;

    public UILabel labOppenentName;
    public UILabel labOppenentFightAbility;
    public PortraitController curOppenent;

    public UIPlayTween hideComponent;
    public UIPlayTween showComponent;

    public UIPlayTween oppenentEffectShow;
    /// <summary>
    /// Taken from this GameObject in Start and played by OnPlayWarning.
    /// </summary>
    private OneTimeEffect _warnEffect;

    /// <summary>
    /// Sets the sequence timing. The warning starts at half this value and the opponent appears one
    /// full value after the warning. With 4, the warning comes at 2 s and the opponent at 6 s.
    /// </summary>
    public float bossAnimationTime = 4f;

    /// <summary>
    /// Inspector-set callbacks, run with EventDelegate.Execute when the opponent is shown or
    /// hidden.
    /// </summary>
    public List<EventDelegate> oppenentAppear = new List<EventDelegate>();
    public List<EventDelegate> oppenentDisappear = new List<EventDelegate>();

    private void Start()
    {
        if ((btnHome == null) || 
            (btnAgain == null) || 
            (labRemain == null) || 
            (soulTrialLevel == null) ||
            (hideComponent == null) ||
            (showComponent == null) ||
            (btnShop == null) ||
            (soulTrialWall == null) ||
            (btnMop == null) ||
            (labelMop == null) ||
            (mopRoot == null))
        {
            if (Global.DEBUG)
            {
                Debug.LogError("SoulTrialPanel component not bind!");
            }
        }
        _warnEffect = GetComponent<OneTimeEffect>();
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        mgr.OnSoulTrialStateChangedEvent += OnSoulTrialStateChanged;
        mgr.OnUpdateSoulTrialCountEvent += OnUpdateSoulTrialCount;
        mgr.OnSoulTrialIdChangedEvent += OnSoulTrialIdChanged;
        mgr.OnSoulTrialGlobalStateChangedEvent += OnSoulTrialGlobalStateChanged;
        mgr.OnPrepareSoulTrialEvent += OnPrepareSoulTrial;
        mgr.MaxMopLevelChangedEvent += OnMaxMopLevelChanged;
        mgr.MopFinishedEvent += OnMopFinished;
        mgr.CanMopStateChangedEvent += OnCanMopStateChanged;
        Init();   
    }

    private void OnDestroy()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            SoulTrialMgr soulMgr = mgr.SoulTrialMgr;
            soulMgr.OnSoulTrialStateChangedEvent -= OnSoulTrialStateChanged;
            soulMgr.OnUpdateSoulTrialCountEvent -= OnUpdateSoulTrialCount;
            soulMgr.OnSoulTrialIdChangedEvent -= OnSoulTrialIdChanged;
            soulMgr.OnSoulTrialGlobalStateChangedEvent -= OnSoulTrialGlobalStateChanged;
            soulMgr.OnPrepareSoulTrialEvent -= OnPrepareSoulTrial;
            soulMgr.MaxMopLevelChangedEvent -= OnMaxMopLevelChanged;
            soulMgr.MopFinishedEvent -= OnMopFinished;
            soulMgr.CanMopStateChangedEvent -= OnCanMopStateChanged;
        }
        
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
    }

    private void OnSoulTrialStateChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        SoulTrialState state = mgr.CurSoulTrialState;

        // Only Ready closes the level subpanel and starts the boss sequence. Every other state
        // hides the opponent.
        if (state == SoulTrialState.Ready)
        {
            //挑战关
            soulTrialLevel.Close(false);
            //boss动画特效
            PlayEnemyEffect();
        }
        else
        {
            OppenentDisappear();
        } 
        // Restart is disabled in the Reward state and enabled in every other state, the same rule
        // OnPanelStartOpen applies.
        btnAgain.isEnabled = (state != SoulTrialState.Reward);
    }

    private void OnUpdateSoulTrialCount()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        int count = Singleton<GameManager>.Instance.SoulTrialMgr.LeftResetTimes;
        // The remaining reset count is formatted into the localized label.
        labRemain.text = string.Format(LanUtil.GetLanStr(45), count);
    }

    private void OnSoulTrialIdChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateSoulTrialName();
    }

    private void OnSoulTrialGlobalStateChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateSoulTrialName();
    }

    private void UpdateSoulTrialName()
    {
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        // Stays empty when the config lookup returns null, so the label is cleared rather than
        // left stale.
        string soulTrialName = string.Empty;
        if (mgr.SoulTrialGlobalState == SoulTrialGlobalState.PassAll)
        {
            soulTrialName = LanUtil.GetLanStr(2920);
        }
        else
        {
            SoulTrialConfig config = SoulTrialMgr.GetSoulTrialConfig(mgr.CurSoulTrialId);
            if (config != null)
            {
                soulTrialName = LanUtil.GetLanStr(config.Name);
            }
        }
        labSoulTrialName.text = soulTrialName;
    }

    public void OpenPrewarPreviewPanel()
    {
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        // Only starts preparation; the panel switch happens when the manager raises
        // OnPrepareSoulTrialEvent.
        mgr.PrepareSoulTrial();
    }

    private void OnPrepareSoulTrial()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Opens SingleBattlePanel with this panel's OpenClosePanel as the last argument, then
        // closes this panel.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.SingleBattlePanel, false, null, _openClosePanel);
        _openClosePanel.Close(false);
    }

    private void Init()
    {
        EventDelegate.Add(btnHome.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnAgain.onClick, OnAgainClick);
        EventDelegate.Add(btnShop.onClick, OnShopClick);
        EventDelegate.Add(btnMop.onClick, OnMopClick);
    }

    private void OnMopClick()
    {
        OnMop();
    }

    /// <summary>
    /// Static so that SoulTrialLevelPanel's mop confirmation can call it without an instance. The
    /// InReady and InReward results show a tip; any other result shows nothing here.
    /// </summary>
    public static void OnMop()
    {
        AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
        MopSoulTrialResult result = Singleton<GameManager>.Instance.SoulTrialMgr.MopSoulTrial();
        if (result == MopSoulTrialResult.InReady)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6576));
        }
        else if (result == MopSoulTrialResult.InReward)
        {
            alertMgr.OpenSimpleTips(LanUtil.GetLanStr(6576));
        }
    }

    private void OnShopClick()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (mainSceneUIMgr != null)
        {
            TargetSystem system = new TargetSystem();
            system.systemType = 202;
            system.param1 = 0;
            system.param2 = 0;
            system.param3 = 0;
            mainSceneUIMgr.OpenTargetSystem(system);
        }
    }

    private void OnAgainClick()
    {
        int reset = Singleton<GameManager>.Instance.SoulTrialMgr.LeftResetTimes;
        // With 0 resets left only a tip appears. Otherwise the restart must be confirmed in
        // RestartSoul.
        if (reset == 0)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2902));
        }
        else
        {
            Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(2901), RestartSoul, null, null, true);
        }
    }

    private void RestartSoul(bool yesOrNo)
    {
        if (!yesOrNo)
        {
            return;
        }
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        int reset = mgr.LeftResetTimes;
        // The count is read again after confirmation in case it changed while the dialog was open.
        if (reset > 0)
        {
            mgr.ReqRestartSoulTrial();
        }
    }

    private void PlayEnemyEffect()
    {
        // The wall animator runs only during the sequence. OnOppenentAppear and OnPanelStartOpen
        // turn it off.
        soulTrialWall.enabled = true;
        hideComponent.PlayForward();
        float hideTime = bossAnimationTime * 0.5f;
        // The warning is scheduled at half of bossAnimationTime on the unscaled timer.
        Singleton<TimerEventMgr>.Instance.Add(hideTime, OnPlayWarning, TimeType.Unscaled);
    }

    private void OnPlayWarning()
    {
        _warnEffect.PlayEffect();
        oppenentEffectShow.PlayForward();
        // Timed from the warning, so the opponent appears 1.5 × bossAnimationTime after the
        // sequence starts.
        Singleton<TimerEventMgr>.Instance.Add(bossAnimationTime, OnOppenentAppear, TimeType.Unscaled);
    }

    private void OnOppenentAppear()
    {
        soulTrialWall.enabled = false;
        // Reads the manager's opponent info at the moment of appearance, so that info must be set
        // by the time the Ready sequence finishes.
        SoulTrialOppenentInfo data = Singleton<GameManager>.Instance.SoulTrialMgr.SoulTrialOppenentInfo;
        labOppenentFightAbility.text = string.Format(LanUtil.GetLanStr(2919), data.Fighting);
        labOppenentName.text = string.Format(LanUtil.GetLanStr(2914), data.PlayerName, data.PlayerLevel);

        curOppenent.SetPortraitByCharacterId(data.CharacterId, data.StageLevel);
        EventDelegate.Execute(oppenentAppear);
    }

    private void OppenentDisappear()
    {
        EventDelegate.Execute(oppenentDisappear);
    }

    private void OnAddClick()
    {
        int cost = SoulTrialMgr.GetSoultrialSetting().AddCountCost;
        string msg = string.Format(LanUtil.GetLanStr(2909), cost);
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(msg, OnAddSourlTrialCountConfirmed, null, null, true);
    }

    private void OnAddSourlTrialCountConfirmed(bool yesOrNo)
    {
        if (yesOrNo)
        {
            AddSoulTrialCount();
        }
    }

    private void AddSoulTrialCount()
    {
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        // Refuses with a tip once Count reaches MaxSoulTrialCount. If the request then returns
        // false, a recharge notice is shown instead.
        if (mgr.SoulTrialInfo.Count >= mgr.MaxSoulTrialCount)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(2910));
            return;
        }
        bool isResult = mgr.ReqAddSoulTrialCount();
        if (!isResult)
        {
            Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
        }
    }

    #region panelManager

    private void OnPanelStartOpen(object param)
    {
        // Marks the soul trial as the current system before the rest of the open refresh.
        MainSceneUIManager.SetCurSystem(SystemType.Soultrial, 0, 0);
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        SoulTrialState state = mgr.CurSoulTrialState;
         
        if (state == SoulTrialState.Ready)
        {
            // Reopening in Ready shows the opponent at once, without the timed boss sequence.
            OnOppenentAppear();
        }
        else
        {
            OppenentDisappear();
        }
        btnAgain.isEnabled = (state != SoulTrialState.Reward);
        soulTrialLevel.OpenPanel();
        // Turns off the wall animator in case a boss sequence was cut short by closing the panel.
        soulTrialWall.enabled = false;
        showComponent.PlayForward();
        OnUpdateSoulTrialCount();
        UpdateSoulTrialName();
        UpdateMopInfo();
    }

    private void OnMopFinished()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Opens the clean-up reward panel with SystemType.Soultrial as its parameter.
        Singleton<UIManager>.Instance.OpenPanel(PanelType.MissionCleanRewardPanel, false, SystemType.Soultrial);
    }

    private void OnMaxMopLevelChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateMopInfo();
    }

    private void OnCanMopStateChanged()
    {
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        UpdateMopInfo();
    }

    private void UpdateMopInfo()
    {
        SoulTrialMgr mgr = Singleton<GameManager>.Instance.SoulTrialMgr;
        int maxMopLevel = mgr.MaxMopLevel;
        // A MaxMopLevel of 0 or less hides the whole mop area. Above 0, the button follows CanMop
        // and the label shows that level.
        if (maxMopLevel > 0)
        {
            mopRoot.SetActive(true);
            btnMop.isEnabled = mgr.CanMop;
            labelMop.text = string.Format(LanUtil.GetLanStr(6574), maxMopLevel);
        }
        else
        {
            mopRoot.SetActive(false);
        }
    }

    #endregion

    private void OnOpenMainPanel()
    {
        MainSceneUIManager mainSceneUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
        // Closes this panel through the scene UI manager, and does nothing when that scene
        // singleton is absent.
        if (mainSceneUIMgr != null)
        {
            mainSceneUIMgr.ClosePanel(PanelType.SoulTrialPanel);
        }
    }
}
