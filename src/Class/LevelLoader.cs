/*
 * Switches Unity scenes synchronously or asynchronously and raises start and loaded events around
 * each switch. LoadLevelEx and LoadLevelAsyncEx store the target in NewLevel, IsAsyncLoad and
 * IsAutoActive, raise the start event, and then synchronously load the "Loading" scene with no
 * events; LoadNewLevel later reads those fields and calls LoadLevel or LoadLevelAsync for the real
 * target. Before each load, the scene's asset bundle listed in the resource path config is loaded
 * if AssetBundleManager has it. The bundle is unloaded once the scene has loaded (sync) or has
 * been activated (async). Async loads hold activation at 0.9 progress until Update or a caller
 * invokes ActiveLevel.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelLoader : Singleton<LevelLoader>
{
    /// <summary>
    /// Raised before a load starts; the Ex entry points raise it themselves and suppress it for the
    /// intermediate scene.
    /// </summary>
    public event Callback LevelStartLoadEvent;
    /// <summary>
    /// Raised one frame after a sync load through a coroutine, or at once from ActiveLevel for an
    /// async load.
    /// </summary>
    public event Callback LevelLoadedEvent;

    /// <summary>
    /// Scene name loaded by LoadLevelEx(string) and LoadLevelAsyncEx before the real target.
    /// </summary>
    const string LOADING_LEVEL = "Loading";

    public string NewLevel { get { return _newLevel; } }
    /// <summary>
    /// Target stored by the Ex methods for the second stage; it is not cleared after use.
    /// </summary>
    private string _newLevel = string.Empty;

    public bool IsAsyncLoad { get { return _isAsyncLoad; } }
    bool _isAsyncLoad = false;

    public bool IsAutoActive { get { return _isAutoActive; } }
    bool _isAutoActive = false;

    /// <summary>
    /// Non-null only from a successful LoadSceneAsync until ActiveLevel; IsAsyncLoadingLevel,
    /// LoadingProgress and IsFinishAsyncLoading all read it.
    /// </summary>
    AsyncOperation _asyncOperation;

    //场景依赖的额外资源包 这里只卸载默认场景专属资源包和加载场景专属资源包 不处理预加载专属资源包
    string _streamingLevelAB = string.Empty;

    /// <summary>
    /// Polls every frame; only an async load started with autoActive activates itself here, and any
    /// other async load waits for an explicit ActiveLevel.
    /// </summary>
    void Update()
    {
        if (!this.IsAsyncLoadingLevel)
        {
            return;
        }

        if (_isAutoActive && this.IsFinishAsyncLoading)
        {
            ActiveLevel();
        }
    }

    /// <summary>
    /// Reloads LevelManager's current level synchronously, with both events.
    /// </summary>
    public void ReloadLevel()
    {
        this.LoadLevel(LevelManager.Instance.CurLevel, true, true);
    }

    /// <summary>
    /// The start event fires here, and the intermediate load passes false for both flags so the
    /// "Loading" scene raises neither event. LoadNewLevel then passes false for the start flag
    /// only, so each event fires once, for the real target.
    /// </summary>
    public void LoadLevelEx(string level)
    {        
        _newLevel = level;
        _isAsyncLoad = false;
        _isAutoActive = false;

        if (LevelStartLoadEvent != null)
        {
            LevelStartLoadEvent();
        }
        this.LoadLevel(LOADING_LEVEL, false, false);
    }

    /// <summary>
    /// Refused while Application.isLoadingLevel is true. SceneManager.LoadScene finishes the switch
    /// on the next frame, which is why the loaded event waits one frame in a coroutine.
    /// </summary>
    public void LoadLevel(string level, bool sendStartLoadEvent = true, bool sendLoadedEvent = true)
    {
        if (IsLoadingLevel)
        {
            Debug.LogError("Call attempted to LoadLevel while a level is already in the process of loading; ignoring the load request...");
            return;
        }

        if (sendStartLoadEvent && LevelStartLoadEvent != null)
        {
            LevelStartLoadEvent();
        }

        ResourcePathConfig.PathConfig pathConfig = ConfigManager.Instance.ResourcePath.Path;
        // An empty name means the config has no entry for this scene, so no bundle is loaded.
        ResourcePathConfig.ResourcePath resourcePath = pathConfig.FindResourcePath(level);
        if (!string.IsNullOrEmpty(resourcePath.name))
        {
            string streamingLevelAB = resourcePath.assetBundleName;
            AssetBundleManager assetBundleManager = AssetBundleManager.Instance;
            // The bundle is loaded only when the manager knows it; the field keeps its name for
            // the unload below.
            if (assetBundleManager.HasAssetBundle(streamingLevelAB))
            {
                _streamingLevelAB = streamingLevelAB;
                assetBundleManager.LoadAssetBundle(streamingLevelAB);
            }          
        }

        if (Global.DATA_LOG)
        {
            Debug.LogFormat("test-------------LoadScene:{0}-------------{1}", level, Time.realtimeSinceStartup);
        }

        SceneManager.LoadScene(level);
        // Clearing the field after unloading keeps a later load from unloading the same bundle
        // again.
        if (!string.IsNullOrEmpty(_streamingLevelAB))
        {
            AssetBundleManager.Instance.UnloadAssetBundle(_streamingLevelAB);
            if (Global.LOG)
            {
                Debug.Log(string.Format("Active level, unload streaming level ab {0}!", _streamingLevelAB));
            }
            _streamingLevelAB = string.Empty;
        }

        if (sendLoadedEvent && LevelLoadedEvent != null)
        {
            StartCoroutine(SendLevelLoadedEventNextFrame());
        }
    }

    /// <summary>
    /// Does the same steps as LoadLevel and differs only in its log text; it skips the "Loading"
    /// scene and leaves NewLevel unchanged. A call with only a scene name binds to
    /// LoadLevelEx(string), because C# prefers the overload that needs no default arguments.
    /// </summary>
    public void LoadLevelEx(string level, bool sendStartLoadEvent = true, bool sendLoadedEvent = true)
    {
        if (IsLoadingLevel)
        {
            Debug.LogError("Call attempted to LoadLevel while a level is already in the process of loading; ignoring the load request...");
            return;
        }

        if (sendStartLoadEvent && LevelStartLoadEvent != null)
        {
            LevelStartLoadEvent();
        }

        ResourcePathConfig.PathConfig pathConfig = ConfigManager.Instance.ResourcePath.Path;
        ResourcePathConfig.ResourcePath resourcePath = pathConfig.FindResourcePath(level);
        if (!string.IsNullOrEmpty(resourcePath.name))
        {
            string streamingLevelAB = resourcePath.assetBundleName;
            AssetBundleManager assetBundleManager = AssetBundleManager.Instance;
            if (assetBundleManager.HasAssetBundle(streamingLevelAB))
            {
                _streamingLevelAB = streamingLevelAB;
                assetBundleManager.LoadAssetBundle(streamingLevelAB);
            }
        }

        if (Global.DATA_LOG)
        {
            Debug.LogFormat("test2-------------LoadLevelEx:{0}-------------{1}", level, Time.realtimeSinceStartup);
        }

        SceneManager.LoadScene(level);
        if (!string.IsNullOrEmpty(_streamingLevelAB))
        {
            AssetBundleManager.Instance.UnloadAssetBundle(_streamingLevelAB);
            if (Global.LOG)
            {
                Debug.Log(string.Format("Active level, unload streaming level ab {0}!", _streamingLevelAB));
            }
            _streamingLevelAB = string.Empty;
        }

        if (sendLoadedEvent && LevelLoadedEvent != null)
        {
            StartCoroutine(SendLevelLoadedEventNextFrame());
        }
    }

    /// <summary>
    /// yield return null resumes on the next frame, after the scene loaded by LoadScene is in
    /// place.
    /// </summary>
    private IEnumerator SendLevelLoadedEventNextFrame()
    {
        yield return null;
        if (LevelLoadedEvent != null)
        {
            LevelLoadedEvent();
        }
    }

    /// <summary>
    /// Stores the target for the async second stage; the "Loading" scene itself is still loaded
    /// synchronously.
    /// </summary>
    public void LoadLevelAsyncEx(string level, bool autoActive = true)
    {
        _newLevel = level;
        _isAsyncLoad = true;
        _isAutoActive = autoActive;

        if (LevelStartLoadEvent != null)
        {
            LevelStartLoadEvent();
        }

        this.LoadLevel(LOADING_LEVEL, false, false);
    }

    /// <summary>
    /// Also sets _isAutoActive, because this can be called directly as well as from LoadNewLevel.
    /// The bundle is loaded before LoadSceneAsync, and its unload happens only in ActiveLevel.
    /// </summary>
    public void LoadLevelAsync(string level, bool autoActive = true, bool sendStartLoadEvent = true)
    {
        if (IsLoadingLevel)
        {
            Debug.LogError("Call attempted to LoadLevel while a level is already in the process of loading; ignoring the load request...");
            return;
        }

        if (sendStartLoadEvent && LevelStartLoadEvent != null)
        {
            LevelStartLoadEvent();
        }

        if (Global.DATA_LOG)
        {
            Debug.LogFormat("Before SceneManager.LoadSceneAsync:{0}  time:{1}", level, Time.realtimeSinceStartup);
        }

        ResourcePathConfig.PathConfig pathConfig = ConfigManager.Instance.ResourcePath.Path;
        ResourcePathConfig.ResourcePath resourcePath = pathConfig.FindResourcePath(level);
        if (!string.IsNullOrEmpty(resourcePath.name))
        {
            string streamingLevelAB = resourcePath.assetBundleName;
            AssetBundleManager assetBundleManager = AssetBundleManager.Instance;
            if (assetBundleManager.HasAssetBundle(streamingLevelAB))
            {
                _streamingLevelAB = streamingLevelAB;
                assetBundleManager.LoadAssetBundle(streamingLevelAB);
            }
        }

        _isAutoActive = autoActive;

        if (Global.DATA_LOG)
        {
            Debug.LogFormat("SceneManager.LoadSceneAsync:{0}  time:{1}", level, Time.realtimeSinceStartup);
        }

        _asyncOperation = SceneManager.LoadSceneAsync(level);
        if (_asyncOperation == null)
        {
            Debug.LogError(string.Format("Failed to load level {0}!", level));
            return;
        }

        // With activation held, Unity stops progress at 0.9 until allowSceneActivation turns true,
        // which is why IsFinishAsyncLoading compares against 0.9.
        _asyncOperation.allowSceneActivation = false;
    }

    /// <summary>
    /// Does nothing if no async load is pending or it was already released. Otherwise it releases
    /// activation and drops the operation, so IsAsyncLoadingLevel turns false, then unloads the
    /// bundle and raises the loaded event in the same call, possibly before the scene finishes
    /// activating.
    /// </summary>
    public void ActiveLevel()
    {
        if (_asyncOperation == null || _asyncOperation.allowSceneActivation)
        {
            Debug.LogWarning("LevelManager::ActiveLoadedLevel was called, but there is no inactive scene to activate!");
            return;
        }

        _asyncOperation.allowSceneActivation = true;
        _asyncOperation = null;

        if (!string.IsNullOrEmpty(_streamingLevelAB))
        {
            AssetBundleManager.Instance.UnloadAssetBundle(_streamingLevelAB);
            if (Global.LOG)
            {
                Debug.Log(string.Format("Active level, unload streaming level ab {0}!", _streamingLevelAB));
            }
            _streamingLevelAB = string.Empty;
        }

        if (LevelLoadedEvent != null)
        {
            LevelLoadedEvent();
        }
    }

    public static bool IsLoadingLevel
    {
        get
        {
            return Application.isLoadingLevel;
        }
    }

    public bool IsAsyncLoadingLevel
    {
        get
        {
            return _asyncOperation != null;
        }
    }

    /// <summary>
    /// 0 when nothing is pending; otherwise Unity's progress, which stays at or below 0.9 while
    /// activation is held.
    /// </summary>
    public float LoadingProgress
    {
        get
        {
            if (_asyncOperation == null)
            {
                return 0;
            }

            return _asyncOperation.progress;
        }
    }

    /// <summary>
    /// True once the scene data is loaded and only activation is left.
    /// </summary>
    public bool IsFinishAsyncLoading
    {
        get
        {
            if (_asyncOperation == null)
            {
                return false;
            }
            return _asyncOperation.progress >= 0.9f;
        }
    }
}
