using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 游戏系统的中心：创建各个 GameSystem(Awake 时先全部创建，再依次 Init)，按调用者用的名字提供出来；
/// 登录、开始游戏、登出时依次通知它们(OnLogin/OnStart/OnLogout)，登出、切到后台、退出时让它们保存本地缓存(Save)，
/// 销毁时 Unit 再 Destroy。
/// </summary>
public class GameManager : Singleton<GameManager>
{
    public string gameVersion = "1.0.0";
    public List<TagNamePair> gameStartPreloadList = new List<TagNamePair>(); // 开始游戏前要预加载的 Prefab

    public event Callback<bool> GameLoginEvent;
    public event Callback<bool> GameStartEvent;

    private List<GameSystem> _systemList = new List<GameSystem>();
    private bool _isReconnectLogin = false;

    private ErrorMgr _errorMgr;
    private MainPlayer _mainPlayer;
    private MissionMgr _mission;
    private MainSceneMgr _mainSceneMgr;

    public string GameVersion {
        get { return gameVersion; }
    }

    public List<TagNamePair> GameStartPreloadList {
        get { return gameStartPreloadList; }
    }

    /// <summary>当前(或刚结束)的这次登录是否是断线重连</summary>
    public bool IsReconnectLogin {
        get { return _isReconnectLogin; }
    }

    public ErrorMgr ErrorMgr { get { return _errorMgr; } }
    public MainPlayer MainPlayer { get { return _mainPlayer; } }
    public MissionMgr Mission { get { return _mission; } }
    public MainSceneMgr MainSceneMgr { get { return _mainSceneMgr; } }

    protected override void Awake()
    {
        base.Awake();
        if (!ReferenceEquals(Singleton<GameManager>.Instance, this)) {
            return; // 重复的实例，已被销毁
        }

        // 先全部创建，各系统的 Init 会用到别的系统。
        // 树中其它的 GameSystem(ChatMgr、ShopMgr、FriendMgr……)还用到缺少的系统，能编译时再在这里创建并提供出来
        _errorMgr = new ErrorMgr();
        _mainPlayer = AddSystem(new MainPlayer());
        _mission = AddSystem(new MissionMgr());
        _mainSceneMgr = AddSystem(new MainSceneMgr());
        AddSystem(new SkillManger());
        AddSystem(new SmallGameMgr());

        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].Init();
        }
    }

    protected override void OnDestroy()
    {
        // 重复的实例没有创建系统，列表为空
        for (int i = _systemList.Count - 1; i >= 0; i--) {
            _systemList[i].Unit();
        }
        for (int i = _systemList.Count - 1; i >= 0; i--) {
            _systemList[i].Destroy();
        }
        _systemList.Clear();
        base.OnDestroy();
    }

    private T AddSystem<T>(T system) where T : GameSystem
    {
        _systemList.Add(system);
        return system;
    }

    /// <summary>登录成功。isInit：不是快速重连，各系统要重新初始化数据</summary>
    public void OnGameLogin(bool isInit, bool isReconnectLogin)
    {
        _isReconnectLogin = isReconnectLogin;
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].OnLogin(isInit);
        }

        if (GameLoginEvent != null) {
            GameLoginEvent(isInit);
        }
    }

    /// <summary>开始游戏(服务器的数据已同步完，开始前的预加载已完成)</summary>
    public void OnGameStart(bool isInit)
    {
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].OnStart(isInit);
        }

        if (GameStartEvent != null) {
            GameStartEvent(isInit);
        }
    }

    /// <summary>登出(或重新登录前清掉上一次登录的数据)。isReconnectLogin：接下来是断线重连</summary>
    public void OnGameLogout(bool isReconnectLogin)
    {
        _isReconnectLogin = isReconnectLogin;
        Save();
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].OnLogout();
        }
    }

    /// <summary>请求退出游戏：交给平台 SDK 的退出流程，确认后回调 OnQuitGame</summary>
    public void QuitGame()
    {
        PlatformUtil.QuitGame();
    }

    /// <summary>确认退出游戏</summary>
    public void OnQuitGame()
    {
        Application.Quit();
    }

    void OnApplicationPause(bool isPause)
    {
        if (isPause) {
            Save();
        }
    }

    void OnApplicationQuit()
    {
        Save();
    }

    private void Save()
    {
        for (int i = 0; i < _systemList.Count; i++) {
            _systemList[i].Save();
        }
    }
}
