/*
 * Wraps one asset bundle with its load state, a use count and a table of asynchronous asset
 * requests keyed by asset name. The bundle is opened either by the LoadAssetBundleAsync coroutine
 * or by the blocking LoadAssetBundle. On success, LoadOver creates the request table, marks the
 * cache finished, takes the first use and invokes the finished callback; on failure, LoadFailed
 * marks the failure and invokes the failure callback. Acquire and Release count users, and
 * IsExpired reports when an unused, non-resident cache has been idle long enough.
 */
using UnityEngine;
using System.Collections.Generic;

public class AssetBundleCache {
    /// <summary>
    /// Idle time in seconds of unscaled time; WaitTime returns this value, so it is the threshold
    /// IsExpired applies.
    /// </summary>
    const float UNUSED_ANROID_WAIT = 300;
    const float UNUSED_IOS_WAIT = 5.0f;

    private AssetBundle _assetBundle;
    private string _assetBundleName = string.Empty;
    private bool _isResident = false;
    private float _lastUsedTime = 0;

    private int _usedCount = 0;

    private bool _isLoadFinished = false;
    private bool _isLoadFailed = false;

    private bool _isAyncLoading = false;

    private List<string> _dependencyList = new List<string>();
    private List<string> _preloadAssetList = new List<string>();

    /// <summary>
    /// Created in LoadOver and nulled in Unload, which is why the asset request methods check the
    /// load flags before touching it.
    /// </summary>
    private Dictionary<string, AssetBundleRequest> _allAssetBundleRequestDic;
    private Callback<string> _loadFailedCallBack;
    private Callback<AssetBundleCache> _loadFnishedCallBack;

    public AssetBundleCache() {
    }

    public AssetBundleCache(AssetBundle assetBundle, bool isResident, string assetBundleName) {
        _assetBundle = assetBundle;
        _isResident = isResident;
        _lastUsedTime = 0;
        _usedCount = 0;
        _assetBundleName = assetBundleName;
    }

    public bool IsLoadFinished {
        get {
            return _isLoadFinished;
        }
    }

    public bool IsLoadFailed {
        get {
            return _isLoadFailed;
        }
    }

    public string AssetBundleName {
        get {
            return _assetBundleName;
        }
    }

    /// <summary>
    /// Dependencies come from the keys of checkloop with this bundle's own name removed; dictionary
    /// keys are unique, so at most one entry is removed.
    /// </summary>
    public void Init(string assetBundleName, bool isResident, Dictionary<string, int> checkloop) {
        _assetBundleName = assetBundleName;
        _isResident = isResident;
        _lastUsedTime = 0;
        _usedCount = 0;
        _isLoadFinished = false;
        _isLoadFailed = false;

        _dependencyList.Clear();
        _dependencyList.AddRange(checkloop.Keys);
        for (int index = 0; index < _dependencyList.Count; index++) {
            string name = _dependencyList[index];
            if (name == _assetBundleName) {
                _dependencyList.RemoveAt(index);
                break;
            }
        }
    }

    /// <summary>
    /// Before the bundle has loaded, LoadAssetAsync returns false and starts no request, but the
    /// name is still recorded so LoadOver can issue it once loading completes.
    /// </summary>
    public void AddPreloadAssetAsync(string prefabName) {

        if (_preloadAssetList.Contains(prefabName)) {
            return;
        }

        LoadAssetAsync(prefabName);
        _preloadAssetList.Add(prefabName);
    }

    public System.Collections.IEnumerator LoadAssetBundleAsync(string assetBundleName, bool isResident, Callback<string> loadFailedCallBack, Callback<AssetBundleCache> loadFnishedCallBack) {
        _loadFnishedCallBack = loadFnishedCallBack;
        _loadFailedCallBack = loadFailedCallBack;
        _isResident = true;
        _lastUsedTime = 0;
        _usedCount = 0;
        _assetBundleName = assetBundleName;
        _isAyncLoading = true;

        string fullPath = Singleton<AssetBundleManager>.Instance.GetAssetBundleFullPath(_assetBundleName);

        AssetBundleCreateRequest bundleLoadRequest = AssetBundle.LoadFromFileAsync(fullPath);
        yield return bundleLoadRequest;

        AssetBundle myLoadedAssetBundle = bundleLoadRequest.assetBundle;

        if (myLoadedAssetBundle == null) {
            LoadFailed();
            yield break;
        }

        _assetBundle = myLoadedAssetBundle;
        LoadOver(true);
    }

    public void LoadAssetBundle(string assetBundleName, bool isResident, Callback<string> loadFailedCallBack, Callback<AssetBundleCache> loadFnishedCallBack) {
        // A blocking load is refused while the coroutine is still loading, so the cache stays
        // unfinished for the caller.
        if (_isAyncLoading) {
            if (Global.DEBUG) {
                Debug.LogWarningFormat("isAyncLoading iglore LoadAssetBundleSync:{0}", assetBundleName);
            }
            return;
        }

        _loadFnishedCallBack = loadFnishedCallBack;
        _loadFailedCallBack = loadFailedCallBack;
        _isResident = true;
        _lastUsedTime = 0;
        _usedCount = 0;
        _assetBundleName = assetBundleName;

        string fullPath = Singleton<AssetBundleManager>.Instance.GetAssetBundleFullPath(_assetBundleName);

        _assetBundle = AssetBundle.LoadFromFile(fullPath);
        if (_assetBundle!=null) {
            LoadOver(false);
        } else {
            LoadFailed();
        }
    }

    #region dependencyList
    /// <summary>
    /// Dependencies with no cache registered in the manager are skipped. The result is false only
    /// while a found dependency has neither finished nor failed.
    /// </summary>
    public bool IsDependencyListLoadFinish() {

        AssetBundleManager mgr = Singleton<AssetBundleManager>.Instance;

        for (int index = 0; index < _dependencyList.Count; index++) {
            AssetBundleCache cache = mgr.FindAssetBundleCache(_dependencyList[index]);
            if (cache == null) {
                continue;
            }
            if (!cache.IsLoadFinished && !cache.IsLoadFailed) {
                return false;
            }
        }
        return true;
    }
    #endregion

    #region asset stuff
    /// <summary>
    /// True only when the bundle is loaded, an async request for the name exists and that request
    /// is done. With checkDependency, every found dependency must also have finished or failed.
    /// </summary>
    public bool IsAyncLoadFnished(string prefabName, bool checkDependency = false) {
        if (_isLoadFailed) {
            return false;
        }
        if (!_isLoadFinished) {
            return false;
        }
        if (!IsDependencyListLoadFinish() && checkDependency) {
            return false;
        }

        if (!_allAssetBundleRequestDic.ContainsKey(prefabName)) {
            return false;
        }

        AssetBundleRequest assetBundleRequest = null;
        if (_allAssetBundleRequestDic.TryGetValue(prefabName, out assetBundleRequest)) {
            return assetBundleRequest.isDone;
        } else {
            if (Global.DEBUG) {
                Debug.LogWarningFormat("Failed to find assetBundleRequest:{0}", prefabName);
            }
        }
        return false;
    }

    /// <summary>
    /// True means a request for this name exists, whether newly started or already present;
    /// repeated calls for the same name start no second request.
    /// </summary>
    public bool LoadAssetAsync(string prefabName) {
        if (_isLoadFailed) {
            return false;
        }
        if (!_isLoadFinished) {
            return false;
        }

        if (_allAssetBundleRequestDic.ContainsKey(prefabName)) {
            return true;
        }

        AssetBundleRequest assetBundleRequest = _assetBundle.LoadAssetAsync(prefabName);
        if (assetBundleRequest == null) {
            if (Global.DEBUG) {
                Debug.LogWarningFormat("LoadAssetAsync failed:{0} assetBundleName:{1}", prefabName, _assetBundleName);
            }
            return false;
        }
        _allAssetBundleRequestDic.Add(prefabName, assetBundleRequest);

        return true;
    }

    /// <summary>
    /// Returns the asset only when its async request is done; a pending or unknown request gives
    /// null instead of blocking.
    /// </summary>
    public Object GetAssetAync(string prefabName) {
		
		if (_isLoadFailed) {
			if (Global.DEBUG) {
				Debug.LogWarningFormat("GetAssetAync Failed isLoadFailed:{0}",prefabName);
			}
			return null;
		}

		if (!_isLoadFinished) {
			if (Global.DEBUG) {
				Debug.LogWarningFormat("GetAssetAync Failed not loadFinished:{0}",prefabName);
			}
			return null;
		}

		AssetBundleRequest assetBundleRequest = null;
		if (_allAssetBundleRequestDic.TryGetValue(prefabName, out assetBundleRequest)) {
			bool isDone = assetBundleRequest.isDone;
			if (!isDone && Global.DEBUG) {
				Debug.LogWarningFormat("GetAssetAync Failed to find assetBundleRequest:{0} not load Finish", prefabName);
			}
			Object retObject = null;
			if (isDone) {
				retObject = assetBundleRequest.asset;
			}
			return retObject;
		}

        if (Global.DEBUG) {
            Debug.LogWarningFormat("GetAssetAync Failed to find assetBundleRequest:{0}", prefabName);

        }
        return null;
    }

    /// <summary>
    /// If the bundle is not loaded yet, a blocking bundle load is tried first; when that is refused
    /// or fails, the cache stays unfinished and null is returned. A completed async request is
    /// reused. Otherwise the asset is loaded immediately and, with isAddAyncTask, an async request
    /// is also started so later calls can take the finished one.
    /// </summary>
    public Object LoadAssetSync(string prefabName, bool isAddAyncTask = true) {

        if (_isLoadFailed) {
            return null;
        }

        if (!_isLoadFinished) {
            LoadAssetBundle(_assetBundleName, _isResident, _loadFailedCallBack, _loadFnishedCallBack);
        }

        Object asset = null;
        if (_isLoadFinished ) {
            if (IsAyncLoadFnished(prefabName)) {
                asset = GetAssetAync(prefabName);
            } else {
                asset = _assetBundle.LoadAsset(prefabName);
                if (isAddAyncTask) {
                    LoadAssetAsync(prefabName);
                }
            }
            if (asset == null && Global.DEBUG) {
                Debug.LogWarningFormat("LoadAssetSync prefabName :{0} failed asset not in assetBundle:{1}", prefabName, _assetBundleName);
            }
        }
        return asset;
    }

    /// <summary>
    /// Same flow as the untyped overload, but the blocking load filters by T and the result is cast
    /// with as, so an asset of another type yields null.
    /// </summary>
    public T LoadAssetSync<T>(string prefabName, bool isAddAyncTask = true) where T : Object {
        if (_isLoadFailed) {
            return null;
        }

        if (!_isLoadFinished) {
            LoadAssetBundle(_assetBundleName, _isResident, _loadFailedCallBack, _loadFnishedCallBack);
        }

        Object asset = null;
        if (_isLoadFinished ) {
            if (IsAyncLoadFnished(prefabName)) {
                asset = GetAssetAync(prefabName);
            } else {
                asset = _assetBundle.LoadAsset(prefabName, typeof(T));
                if (isAddAyncTask) {
                    LoadAssetAsync(prefabName);
                }
            }
        }
        return asset as T;
    }
    #endregion state

    /// <summary>
    /// Guarded so a second completion does nothing. The finished flag must be set before Acquire,
    /// because Acquire ignores unfinished caches. The coroutine path passes true, which replays
    /// names queued by AddPreloadAssetAsync; the blocking path passes false and skips that replay.
    /// </summary>
    private void LoadOver(bool isSync) {
        if (_isLoadFinished) {
            return;
        }

        _allAssetBundleRequestDic = new Dictionary<string, AssetBundleRequest>();
        _isLoadFinished = true;

        Acquire();

        LoadAllAsset(isSync);

        _isAyncLoading = false;

        if (isSync) {
            for (int index = 0; index < _preloadAssetList.Count; index++) {
                LoadAssetAsync(_preloadAssetList[index]);
            }
        }

        if (_loadFnishedCallBack != null) {
            _loadFnishedCallBack(this);
        }
    }

    private void LoadFailed() {
        if (_isLoadFailed) {
            return;
        }
        if (Global.DEBUG) {
            Debug.LogWarningFormat("AssetBundleCache LoadFailed:{0}", _assetBundleName);
        }

        _isLoadFailed = true;
        _isAyncLoading = false;

        if (_loadFailedCallBack != null) {
            _loadFailedCallBack(_assetBundleName);
        }
    }

    public void Acquire() {
        if (!_isLoadFinished) {
            return;
        }
        _usedCount++;
    }

    /// <summary>
    /// The idle timer restarts only when the count drops to zero or below, so while users remain,
    /// the previous timestamp is kept.
    /// </summary>
    public void Release() {
        _usedCount--;
        if (_usedCount <= 0) {
            _lastUsedTime = Time.unscaledTime;
        }
    }

    /// <summary>
    /// Unload(false) frees the bundle but leaves assets already loaded from it alive. The use count
    /// and last-used time are left as they are; the load methods reset them.
    /// </summary>
    public void Unload() {
        _isLoadFinished = false;
        _isLoadFailed = false;
        _assetBundleName = string.Empty;
        _isAyncLoading = false;

        if (_assetBundle != null) {
            _assetBundle.Unload(false);
            _assetBundle = null;
        }

        if (_allAssetBundleRequestDic != null) {
            _allAssetBundleRequestDic.Clear();
            _allAssetBundleRequestDic = null;
        }

        _loadFnishedCallBack = null;
        _loadFailedCallBack = null;
        _dependencyList.Clear();
        _preloadAssetList.Clear();
    }

    public void LoadAllAsset(bool isSync) {
        if (isSync) {   //不提前加载
            return;
        }
	}

	public AssetBundle AssetBundle {
        get {
            return _assetBundle;
        }
    }

    /// <summary>
    /// True only for names containing an underscore and one of the three markers: "x_a.r.s.c" is
    /// true, while "a.s.c" without an underscore is false.
    /// </summary>
    static bool IsUnloadAB(string abName) {
        if (!abName.Contains("_")) {
            return false;
        }
        return abName.Contains("a.s.c") || abName.Contains("a.a.c") || abName.Contains("a.r.s.c");
        
    }

    /// <summary>
    /// Parsed as (isRelase &amp;&amp; IsUnloadAB) ? false : _isResident, so while
    /// MemoryManager.isRelase is set, bundles matched by IsUnloadAB lose residency.
    /// </summary>
    public bool IsResident {
        get {
            return MemoryManager.isRelase && IsUnloadAB(_assetBundleName) ? false : _isResident;
        }
    }

    float WaitTime {
        get {
            return UNUSED_ANROID_WAIT;
        }
    }

    /// <summary>
    /// All four conditions must hold: not resident, no users, more than WaitTime seconds since the
    /// last release, and loading finished or failed. For example, a cache released at time 100
    /// expires once unscaled time passes 400.
    /// </summary>
    public bool IsExpired {
        get {
            bool isExpired = !IsResident && _usedCount <= 0 && Time.unscaledTime - _lastUsedTime > WaitTime && IsLoadFinishedOrLoadFailed;

            if (!isExpired) {
                return isExpired;
            }
            return isExpired;
        }
    }

    public bool IsLoadFinishedOrLoadFailed {
        get {
            return _isLoadFailed || _isLoadFinished;
        }
    }

    public bool IsUsed {
        get {
            return _usedCount > 0;
        }
    }
}
