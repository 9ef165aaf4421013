/*
 * Runs the login entrance screen. Awake picks one of three button sets: the account/password set
 * when PlatformUtil.platform is None, the Meltatix set for the channel labelled pf_android_hg, and
 * the platform set for any other channel. It then subscribes to the panel's open events and to
 * LoginManager's state, server, result and platform-check events. Button handlers pass requests to
 * LoginManager, and its events come back here to update labels, show tips, swap buttons or hand
 * off to LoginMainPanel. Several checks compare LoginManager.State using < and >=, so they depend
 * on the declared order of LoginState.
 */
using UnityEngine;
using PlatformType = PlatformUtil.Platform;

/// <summary>
/// game entrance panel
/// 1. display login setting
/// 2. connect verfiy server
/// 3. connect gate server
/// 4. goto create character state
/// </summary>
[RequireComponent(typeof(OpenClosePanel))]
public class LoginPanel : MonoBehaviour
{
	/// <summary>
	/// Seconds of unscaled time between the panel finishing its open and the automatic platform
	/// login.
	/// </summary>
	public const float DELAY_AUTO_LOGIN = 2.5f;

    public LoginMainPanel loginMainPanel;

    public GameObject normalLoginPanel;

    // normal platform login 

    /// <summary>
    /// input user name
    /// </summary>
    public UIInput userName;

    /// <summary>
    /// input password
    /// </summary>
    public UIInput passWord;

    public UIButton loginButton;

    public UIButton browseServerButton;

    public UIButton quickStartBtn;

    /// <summary>
    /// Minimum number of seconds between accepted start-game clicks. OnPlatformGameStart and
    /// OnAllavoPlatformGameStart share this limit through _lastClickTime.
    /// </summary>
    public float restoreCanStartGame = 4.0f;

    public UILabel currentServer;

    public UILabel gameVersionLabel;


    // tencent login

    public GameObject platformLoginPanel;

    public UIButton startGameBtnPlatform;

    public UIButton switchAccountBtnPlatform;

    public UIButton browseServerBtnPlatform;

    public UILabel currentServerPlatform;

    public GameObject meltatixLoginPanel;

    public UIButton browseServerBtnMeltatix;

    public UIButton facebookGameBtnMeltatix;

    public UIButton googleGameBtnMeltatix;

    public UIButton startGameMeltatixBtn;

    public UILabel currentServerMeltatix;

    public UIButton btnContactUs;

	public OpenClosePanel platformLoginCheckPanel;

    public UIButton touristBtnAllavo;

    /// <summary>
    /// 上次点击开始游戏时间
    /// </summary>
    public float _lastClickTime;

	/// <summary>
	/// Pending automatic-login timer, kept so that a new one can cancel the previous one before
	/// scheduling.
	/// </summary>
	private TimerEvent _timerEvent;

    /// <summary>
    /// Pending timer that opens the platform login wait panel. It is cancelled whenever a new check
    /// status arrives.
    /// </summary>
    private TimerEvent _checkTimer;

    /// <summary>
    /// Set only by OnFacebookLogin and OnGoogleLogin. OnPlatformReLogin reads it to decide whether
    /// to log out of facebook.
    /// </summary>
    private string loginPlatform;

    private OpenClosePanel _selfOpenClose;

    void Awake()
    {
        // If any required binding is missing, Awake returns before wiring any handler or event,
        // which leaves _selfOpenClose null. OnDestroy checks for that case.
        if (loginButton == null || userName == null || passWord == null || browseServerButton == null || quickStartBtn == null || gameVersionLabel == null ||startGameMeltatixBtn == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError(" LoginPanel component not bind!");
            }
            return;
        }

        if (loginMainPanel == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("Login panel not bind!");
            }
            return;
        }
        //设置不同平台按钮点击事件
        if (PlatformUtil.platform != PlatformType.None)
        {
            //海外渠道设置
            if (PlatformUtil.GetChannelLabel() == "pf_android_hg")
            {
                EventDelegate.Add(googleGameBtnMeltatix.onClick, OnGoogleLogin);
                EventDelegate.Add(facebookGameBtnMeltatix.onClick, OnFacebookLogin);
                EventDelegate.Add(browseServerBtnMeltatix.onClick, BrowseServer);
                EventDelegate.Add(startGameMeltatixBtn.onClick, OnAllavoPlatformGameStart);
                if (btnContactUs != null)
                {
                    EventDelegate.Add(btnContactUs.onClick, ShowFAQ);
                } 
                // On this channel the tourist button is hidden, and the start button stays hidden
                // until a platform login succeeds and EnableAllavoGameStart shows it.
                DisableTouristBtnAllavo();
                platformLoginPanel.SetActive(false);
				normalLoginPanel.SetActive(false);
				meltatixLoginPanel.SetActive(true);
				startGameMeltatixBtn.gameObject.SetActive(false);
            }
            //其他渠道
            else{
                EventDelegate.Add(startGameBtnPlatform.onClick, OnPlatformGameStart);
                EventDelegate.Add(browseServerBtnPlatform.onClick, BrowseServer);
                EventDelegate.Add(switchAccountBtnPlatform.onClick, SwitchAccount);
				platformLoginPanel.SetActive(true);
				normalLoginPanel.SetActive(false);
				meltatixLoginPanel.SetActive(false);
			}      
		}
        else
        {
            EventDelegate.Add(loginButton.onClick, OnNormalLogin);
            EventDelegate.Add(browseServerButton.onClick, BrowseServer);
            EventDelegate.Add(quickStartBtn.onClick, OnNormalGuestLogin);

            platformLoginPanel.SetActive(false);
            normalLoginPanel.SetActive(true);
            meltatixLoginPanel.SetActive(false);

        }
      
        _selfOpenClose = GetComponent<OpenClosePanel>();
        _selfOpenClose.OnOpenStartEvent += OnPanelOpen;
        _selfOpenClose.OnOpenFinishedEvent += OnPanelOpenFinish;

        // These LoginManager subscriptions are removed again in OnDestroy.
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.OnLoginStateChangedEvent += OnLoginStateChanged;
        loginMgr.OnCurrentServerChangeEvent += OnCurrentServerChange;
        loginMgr.OnLoginResultEvent += OnLoginResult;

        loginMgr.OnPlatformLoginCheckEvent += OnPlatformLoginCheck;
    }

    private void OnDestroy()
    {
        if (_selfOpenClose != null)
        {
            _selfOpenClose.OnOpenStartEvent -= OnPanelOpen;
            _selfOpenClose.OnOpenFinishedEvent -= OnPanelOpenFinish;
        }

        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr != null)
        {
            loginMgr.OnLoginStateChangedEvent -= OnLoginStateChanged;
            loginMgr.OnCurrentServerChangeEvent -= OnCurrentServerChange;
            loginMgr.OnLoginResultEvent -= OnLoginResult;
            loginMgr.OnPlatformLoginCheckEvent -= OnPlatformLoginCheck;
        }
    }

    private void Start()
    {
        InitCachedAccount();
    }
		
    void OnPanelOpen(object param)
    {
        UpdateCurrentServer();
        UpdateCurrentGameVersion();
        UpdateBrowseServerEnable();
    }

    void OnPanelOpenFinish()
    {
        // Automatic platform login is attempted only once the open has finished, not when it
        // starts.
        DelayAutoPlatformLogin();
    }

    void UpdateCurrentServer()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (currentServer != null && loginMgr.CurServer != null)
        {
            currentServer.text = loginMgr.CurServer.name;
        }
        // The platform and Meltatix labels are updated together, and only when both are bound.
        if (currentServerPlatform != null && currentServerMeltatix!=null && loginMgr.CurServer != null)
        {
            currentServerPlatform.text = loginMgr.CurServer.name;
            currentServerMeltatix.text = loginMgr.CurServer.name;
        }
    }

    void UpdateCurrentGameVersion()
    {
        string version = Singleton<GameManager>.Instance.gameVersion;
        // For example, a gameVersion of "1.2.3" gives "Ver 1.2.3".
        gameVersionLabel.text = string.Format("Ver {0}", version);
    }

    void OnLoginStateChanged(LoginState loginState)
    {
        switch (loginState)
        {
            // Both success states go through OnLoginSuccess, which decides by
            // LoginManager.HasPlayer rather than by which state arrived.
            case LoginState.LoginSuccessNoPlayer:
                OnLoginSuccess();
                break;

            case LoginState.LoginSuccess:
                OnLoginSuccess();
                break;
            case LoginState.PlatformLoginSuccess:
                // On the pf_android_hg channel, a successful platform login swaps the Google and
                // Facebook buttons for the start button.
                if (PlatformUtil.GetChannelLabel() == "pf_android_hg")
                {
                    EnableAllavoGameStart();
                }
                break;

            default:
                break;

        }
        // This runs on every state change so that the browse-server button follows the login
        // state.
        UpdateBrowseServerEnable();
    }

    void OnCurrentServerChange()
    {
        // The label refreshes only while the panel is open; OnPanelOpen catches up on the next
        // opening.
        if (_selfOpenClose.IsOpened)
        {
            UpdateCurrentServer();
        }
    }

    /// <summary>
    /// cached account 
    /// </summary>
    void InitCachedAccount()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        AccountServerInfo accountServerInfo = loginMgr.LastAccountInfo;
        // The inputs take whatever LoginManager.LastAccountInfo holds when Start runs.
        userName.value = accountServerInfo.userId;
        passWord.value = accountServerInfo.password;
    }

    void OnNormalLogin()
    {
        string account = userName.value;
        string password = passWord.value;
        // An empty account or password ignores the click and shows no tip.
        if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
        {
            return;
        }
        NormalLogin(account, password);
    }

    void OnNormalGuestLogin()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.GuestLogin();
    }

    void OnTencentQQLogin()
    {
        PlatformLogin("QQ");
    }

    void OnTencentWeChatLogin()
    {
        PlatformLogin("Wechat");
    }
    void OnFacebookLogin()
    {
        loginPlatform = "facebook";
        PlatformLogin("facebook");
    }
    void OnGoogleLogin()
    {
        loginPlatform = "google";
        PlatformLogin("google");
    }

    void OnSwitchAccount()
    {
    }

    void OnPlatformGameStart()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;

        // A banned result stops the click before the time check, so _lastClickTime is not updated.
        if (!CheckForbiddenStartResult())
        {
            return;
        }
        float currentClickTime = Time.realtimeSinceStartup;
        // With restoreCanStartGame at 4, a click at 10.0 s is accepted, one at 12.5 s is ignored,
        // and one at 14.1 s is accepted. Ignored clicks do not move _lastClickTime. Because it
        // starts at 0, a click in the first 4 s of real time is also ignored.
        if (currentClickTime - _lastClickTime < restoreCanStartGame)
        {
            return;
        }
        _lastClickTime = currentClickTime;
		
        LoginState loginState = loginMgr.State;
        if (Global.LOG)
        {
            Debug.Log("On Game Start click state: " + loginState);
        }
        // A state before PlatformLogining starts a platform login; any later state sends the
        // game-start request to LoginManager.
        if (loginState < LoginState.PlatformLogining)
        {
            PlatformLogin();
        }
        else 
        {
            Singleton<LoginManager>.Instance.PlatformGameStart();
        }
    }

    /// <summary>
    /// 海外渠道平台登陆开始
    /// </summary>
    void OnAllavoPlatformGameStart()
    {
        if (!CheckForbiddenStartResult())
        {
            return;
        }
        float currentClickTime = Time.realtimeSinceStartup;
        if (currentClickTime - _lastClickTime < restoreCanStartGame)
        {
            return;
        }
        _lastClickTime = currentClickTime;

        
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        LoginState loginState = loginMgr.State;
        if (Global.LOG)
        {
            Debug.Log("On Game Start click state: " + loginState);
        }
        // In the None state the click shows the Google and Facebook login buttons instead of
        // starting the game.
        if (loginState == LoginState.None)
        {
            EnableAllavoLogin();
        }
        else
        {
            Singleton<LoginManager>.Instance.PlatformGameStart();
        }
    }

    //显示开始游戏按钮,隐藏Google/Facebook登陆按钮
    void EnableAllavoGameStart()
    {
        googleGameBtnMeltatix.gameObject.SetActive(false);
        facebookGameBtnMeltatix.gameObject.SetActive(false);
        startGameMeltatixBtn.gameObject.SetActive(true);
        DisableTouristBtnAllavo();
    }

    bool CheckForbiddenStartResult()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        // Both ban results are reported through OnLoginResult(LoginResult.BannedIp), so either one
        // shows the same tip 5603.
        if (loginMgr.LoginResult == LoginResult.BannedIp || loginMgr.LoginResult == LoginResult.BannedAccount)
        {
            OnLoginResult(LoginResult.BannedIp);
            return false;
        }
        return true;
    }

    void OnLoginResult(LoginResult loginResult)
    {
        // Game-server success needs no message, and the two platform results are handled before
        // the table of tip ids.
        if (loginResult == LoginResult.GameServerLoginSuccess)
        {
            return;
        }
        if (loginResult == LoginResult.PlatformLoginFailure)
        {
            // After a platform login failure, the user confirms and OnPlatformReLogin resets the
            // login path.
            Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(132050), OnPlatformReLogin);
            return;
        }
        else if ( loginResult == LoginResult.PlatformLoginSuccess)
        {
            Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(132051));
            return;
        }

        // Any result with no case below keeps 5619, the same id that ServerNotOpen uses.
        int lanID = 5619; //默认登录失败 
        switch(loginResult)
        {
            case LoginResult.ServerNotOpen:
                lanID = 5619;
                break;

            case LoginResult.AccountOrPasswordInvalid:
                lanID = 5620;
                break;

            case LoginResult.BannedIp:
                lanID = 5603;
                break;

            case LoginResult.BannedAccount:
                lanID = 5602;
                break;

            case LoginResult.NeedNewVersion:
                lanID = 5604;
                break;

            case LoginResult.ExceedMaxPlayerCount:
                lanID = 5621;
                break;
            default:
                break;
        }
        Singleton<AlertMgr>.Instance.OpenYesPanel(LanUtil.GetLanStr(lanID));
    }

    void NormalLogin(string account, string password)
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        // This is the same ban guard as CheckForbiddenStartResult, applied to the account/password
        // path.
        if (loginMgr.LoginResult == LoginResult.BannedIp || loginMgr.LoginResult == LoginResult.BannedAccount)
        {
            OnLoginResult(LoginResult.BannedIp);
            return;
        }
        loginMgr.NormalLogin(account, password);
    }
    //显示Google/Facebook账户登录按钮
    void EnableAllavoLogin()
    {
        googleGameBtnMeltatix.gameObject.SetActive(true);
        facebookGameBtnMeltatix.gameObject.SetActive(true);
        startGameMeltatixBtn.gameObject.SetActive(false);
    }
    void DisableTouristBtnAllavo()
    {
        touristBtnAllavo.gameObject.SetActive(false);
    }
    void PlatformLogin(string param = "")
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.PlatformLogin(param);
    }

	void DelayAutoPlatformLogin()
	{
        if (Global.LOG)
        {
             Debug.LogWarning("delay auto login state:" + Singleton<LoginManager>.Instance.State);
        }
        // Automatic login applies only before platform login succeeds, only on platform builds,
        // and never on the pf_android_hg channel.
        if (Singleton<LoginManager>.Instance.State < LoginState.PlatformLoginSuccess)
		{
			if (PlatformUtil.platform != PlatformType.None &&PlatformUtil.GetChannelLabel()!="pf_android_hg")
			{
                if (_timerEvent != null)
				{
					_timerEvent.Cancel();
					_timerEvent = null;
				}
                // The input mask stays open for the 2.5 s wait, and AutoPlatformLogin closes it
                // after the login call.
                Singleton<UIManager>.Instance.OpenPanel(PanelType.InputMaskPanel, false);
                _timerEvent = Singleton<TimerEventMgr>.Instance.Add(DELAY_AUTO_LOGIN, AutoPlatformLogin, TimeType.Unscaled);
			}
		}
	}

    void AutoPlatformLogin()
    {
        // The empty parameter makes the same call that a start-game click makes before login.
        PlatformLogin();
        Singleton<UIManager>.Instance.ClosePanel(PanelType.InputMaskPanel, false);
    }

    void OnPlatformReLogin(bool yesOrNo)
    {
        if (Global.LOG)
        {
            Debug.LogWarning ("login failed re login");
        }
        if (PlatformUtil.GetChannelLabel() == "pf_android_hg")
        {
            // On this channel the facebook session is logged out only if facebook was the last
            // button chosen, and then both login buttons are shown again.
            if (loginPlatform.Equals("facebook"))
            {
                SDKConnector.LogoutFaceBook();
            }
            EnableAllavoLogin();
        }
        else
        {
            Singleton<LoginManager>.Instance.SwtichUserAccount();
        }
    }

    void OnPlatformLoginCheck(bool isLogining)
    {
        // Every new status cancels any pending open. So a check that starts at 0 s and ends at 0.6
        // s only closes the panel and never shows it.
        if (_checkTimer != null)
        {
            _checkTimer.Cancel();
            _checkTimer = null;
        }
        if (isLogining)
        {
            // If the wait panel is already open, no timer is set and the panel stays open.
            if (!platformLoginCheckPanel.IsOpened)
            {
                _checkTimer = Singleton<TimerEventMgr>.Instance.Add(1f, DelayOpenWaitPanel, TimeType.Unscaled);
            }
        }
        else
        {
            platformLoginCheckPanel.Close(false);
        }
    }

    void DelayOpenWaitPanel()
    {
        _checkTimer = null;
        platformLoginCheckPanel.Open(false);
    }

    void OnLoginSuccess()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        // An account with no player moves on to character creation; with a player, this panel only
        // logs.
        if (!loginMgr.HasPlayer)
        {

            _selfOpenClose.Close(false);
            loginMainPanel.OpenCreatePlayerPanel();
        }
        else
        {

            if (Global.LOG)
            {
                Debug.LogWarning ("Login Success");
            }
        }
    }

    void BrowseServer()
    {
        if (Global.LOG)
            Debug.LogWarning("browseServer click: state" + Singleton<LoginManager>.Instance.State);

        

        // On platform builds the click is ignored until platform login has succeeded. An empty
        // server list also ignores it.
        if (PlatformUtil.platform != PlatformType.None && Singleton<LoginManager>.Instance.State < LoginState.PlatformLoginSuccess)
        {
            return;
        }

        if (Singleton<LoginManager>.Instance.ServerList.Count == 0)
        {
            return;
        }
        _selfOpenClose.Close(false);
        loginMainPanel.OpenServerListPanel();
    }
    
    void SwitchAccount()
    {
        LoginState loginState = Singleton<LoginManager>.Instance.State;
        if (Global.LOG)
        {
            Debug.Log("switch account click state :" + loginState);
        }
        // Switching account is refused while a platform login is in progress.
        if (loginState == LoginState.PlatformLogining)
        {
            return;
        }
        Singleton<LoginManager>.Instance.SwtichUserAccount();

     
    }

    /// <summary>
    /// update browese server button enable
    /// </summary>
    void UpdateBrowseServerEnable()
    {
        // This applies only on platform builds and while the panel is open. The active channel's
        // browse button is visible once State is PlatformLoginSuccess or any later member.
        if (_selfOpenClose.IsOpened && PlatformUtil.platform != PlatformType.None)
        {
            if (PlatformUtil.GetChannelLabel() == "pf_android_hg")
            {
                browseServerBtnMeltatix.gameObject.SetActive(Singleton<LoginManager>.Instance.State >= LoginState.PlatformLoginSuccess);
            }
            else
            {
                browseServerBtnPlatform.gameObject.SetActive(Singleton<LoginManager>.Instance.State >= LoginState.PlatformLoginSuccess);
            }
        }
    }
    void ShowFAQ()
    {
        Debug.Log("LoginPanel btnContactUs onclick");
    }
}
