using UnityEngine;

/// <summary>
/// 关卡流程：StartLevel 开始加载关卡(LevelStartLoadingEvent)，LevelLoader 加载完成后发出 LevelLoadedEvent，
/// 加载后的预加载可以暂停关卡开始(LevelStartPause/LevelStartResume)，全部恢复后发出 LevelStartEvent。
/// </summary>
public class LevelManager : Singleton<LevelManager>
{
    public string mainLevel = "Main";
    public string loginLevel = "Login";

    public event Callback<string> LevelStartLoadingEvent;
    public event Callback LevelLoadedEvent;
    public event Callback LevelStartEvent;

    private string _curLevel = string.Empty;
    private LevelContext _levelContext = new LevelContext();
    private bool _isLevelLoaded = false;
    private bool _isLevelStarted = false;
    private int _levelStartPauseCount = 0;

    public string CurLevel
    {
        get { return _curLevel; }
    }

    public string MainLevel
    {
        get { return mainLevel; }
    }

    public bool IsMainLevel
    {
        get { return _curLevel == mainLevel; }
    }

    public bool IsLoginLevel
    {
        get { return _curLevel == loginLevel; }
    }

    public bool IsBattleLevel
    {
        get { return !string.IsNullOrEmpty(_curLevel) && !IsMainLevel && !IsLoginLevel; }
    }

    public LevelContext LevelContext
    {
        get { return _levelContext; }
        set { _levelContext = value ?? new LevelContext(); }
    }

    protected override void Awake()
    {
        base.Awake();
        LevelLoader levelLoader = Singleton<LevelLoader>.Instance;
        levelLoader.LevelStartLoadEvent += OnLevelStartLoad;
        levelLoader.LevelLoadedEvent += OnLevelLoaded;
    }

    protected override void OnDestroy()
    {
        LevelLoader levelLoader = Singleton<LevelLoader>.Instance;
        if (levelLoader != null)
        {
            levelLoader.LevelStartLoadEvent -= OnLevelStartLoad;
            levelLoader.LevelLoadedEvent -= OnLevelLoaded;
        }
        base.OnDestroy();
    }

    /// <summary>加载并开始关卡</summary>
    public void StartLevel(string level)
    {
        if (_curLevel != level)
        {
            _levelContext = new LevelContext();
        }
        _curLevel = level;

        if (LevelStartLoadingEvent != null)
        {
            LevelStartLoadingEvent(level);
        }
        Singleton<LevelLoader>.Instance.LoadLevel(level, true, true);
    }

    public void LevelStartPause()
    {
        _levelStartPauseCount += 1;
    }

    public void LevelStartResume()
    {
        if (_levelStartPauseCount > 0)
        {
            _levelStartPauseCount -= 1;
        }
        TryStartLevel();
    }

    // 开始加载(包括重新加载当前关卡)
    private void OnLevelStartLoad()
    {
        _isLevelLoaded = false;
        _isLevelStarted = false;
        _levelStartPauseCount = 0;
    }

    private void OnLevelLoaded()
    {
        _isLevelLoaded = true;
        if (LevelLoadedEvent != null)
        {
            LevelLoadedEvent();
        }
        TryStartLevel();
    }

    private void TryStartLevel()
    {
        if (!_isLevelLoaded || _isLevelStarted || _levelStartPauseCount > 0)
        {
            return;
        }
        _isLevelStarted = true;
        if (Global.LOG)
        {
            Debug.Log(string.Format("Level {0} start.", _curLevel));
        }
        if (LevelStartEvent != null)
        {
            LevelStartEvent();
        }
    }
}
