/*
 * Loads and tracks AssetBundles from local files. Init reads the bundle config and the dependency
 * manifest from two bootstrap bundles, and the load calls then walk a bundle's dependencies
 * depth-first from the manifest, placing each bundle in a pooled AssetBundleCache keyed by its
 * lower-cased name. _assetBundleCacheDict and _assetBundleCacheList hold the same names and are
 * changed together, the list giving an index order for removal while iterating. Release calls drop
 * a reference on a bundle and on all its dependencies, UnloadAssetBundle also unloads and pools
 * caches that are neither resident nor used, and UnloadBundleCache evicts expired ones. Most
 * lookups read the config and manifest that Init fills, so Init has to succeed first.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using UnityEngine;
using Object = UnityEngine.Object;


    /// <summary>
    /// AB包管理类，负责AB包的加载卸载以及引用管理
    /// </summary>
public class AssetBundleManager : Singleton<AssetBundleManager>
{
    private const string MATERIAL_BUNDLE = ".Material";

    public delegate byte[] CallBack(string file);

    public CallBack Decrypt;
    /// <summary>
    /// Raised only at the end of a successful Init.
    /// </summary>
    public event Callback InitEvent;

    private AssetBundleManifest _assetBundleManifest = null;
    private AssetBundleConfig _assetBundleConfig = null;

    /// <summary>
    /// Becomes true once the config bundle file loads, even if reading the config asset from it
    /// then fails.
    /// </summary>
    private bool _hasAssetBunde = false;
    private StringBuilder _loadAssetBundleCostTime = new StringBuilder();

    /// <summary>
    /// Caches are taken from this pool when created and returned to it on unload or failure.
    /// </summary>
    private ObjectPool<AssetBundleCache> _assetBundleCachePool
        = new ObjectPool<AssetBundleCache>();
    private Dictionary<string, AssetBundleCache> _assetBundleCacheDict
        = new Dictionary<string, AssetBundleCache>();
    private List<string> _assetBundleCacheList
        = new List<string>();

    /// <summary>
    /// Names whose asynchronous load failed; both load paths return null for them, and no method of
    /// this class removes entries.
    /// </summary>
    private List<string> _failedList = new List<string>();

    public bool HasAssetBunde
    {
        get { return _hasAssetBunde; }
    }

    public AssetBundleConfig AssetBundleConfig
    {
        get { return _assetBundleConfig; }
    }

    protected override void Awake()
    {
        base.Awake();
    }

    private void Tick()
    {
        UnloadBundleCache();
    }

    /// <summary>
    /// The index advances only when nothing is removed, because RemoveAt shifts the next name into
    /// slot i: with [a, b, c] and a expired, b moves to slot 0 and is checked next.
    /// </summary>
    public void UnloadBundleCache()
    {
        var i = 0;
        while (i < _assetBundleCacheList.Count)
        {
            var assetBundleName = _assetBundleCacheList[i];
            var assetBundleCache = _assetBundleCacheDict[assetBundleName];
            if (assetBundleCache.IsExpired)
            {
                _assetBundleCacheDict.Remove(assetBundleName);
                _assetBundleCacheList.RemoveAt(i);
                assetBundleCache.Unload();
                _assetBundleCachePool.Release(assetBundleCache);
                continue;
            }

            ++i;
        }
    }

    private void PrintLoadBundleCostTime()
    {
        ResourceManager.SaveTextFile("Cache/LoadbundleCostTime", _loadAssetBundleCostTime.ToString(), ".txt");
    }

    public bool Init()
    {
        var bundlePath = Path.Combine(ResourceManager.StreamingAssetsPath_fb1, "abconfig");
        // Both bootstrap bundles are unloaded with false after their asset is read, which frees
        // the bundle but keeps the loaded config and manifest objects alive.
        var configBundle = LoadBundle("abconfig");
        if (configBundle != null)
        {
            _hasAssetBunde = true;
            _assetBundleConfig = configBundle.LoadAsset("abconfig") as AssetBundleConfig;
            configBundle.Unload(false);

            if (_assetBundleConfig == null)
            {
                if (Global.DEBUG)
                    Debug.LogError(string.Format("Failed to load asset bundle config {0}!", bundlePath));
                return false;
            }
        }
        else
        {
            if (Global.DEBUG)
                Debug.LogError(string.Format("Failed to create asset bundle config {0}!", bundlePath));
            return false;
        }

        var dependencyPath = Path.Combine(ResourceManager.StreamingAssetsPath_fb1, "dependency");
        var dependency = LoadBundle("dependency");
        if (dependency != null)
        {
            _assetBundleManifest = dependency.LoadAsset<AssetBundleManifest>("AssetBundleManifest");
            dependency.Unload(false);
        }
        else
        {
            if (Global.DEBUG)
                Debug.LogError(string.Format("Failed to load dependencyAssetBundle {0}!", dependencyPath));
            return false;
        }

        // On a repeated Init, every non-resident cache is unloaded and pooled while resident ones
        // stay; the index moves on only past kept entries.
        if (_assetBundleCacheList.Count > 0)
        {
            var i = 0;
            while (i < _assetBundleCacheList.Count)
            {
                var assetBundleName = _assetBundleCacheList[i];
                var assetBundleCache = _assetBundleCacheDict[assetBundleName];
                if (assetBundleCache.IsResident)
                {
                    ++i;
                    continue;
                }

                assetBundleCache.Unload();
                _assetBundleCachePool.Release(assetBundleCache);

                _assetBundleCacheList.RemoveAt(i);
                _assetBundleCacheDict.Remove(assetBundleName);
            }
        }

        if (Global.LOG)
            Debug.Log("Init AssetBundleManager success!");

        if (Global.DEBUG)
        {
            // In debug builds PrintLoadBundleCostTime is registered with the timer using unscaled
            // time.
            Singleton<TimerEventMgr>.Instance.Add(0.0f, PrintLoadBundleCostTime, 0, 10.0f, TimeType.Unscaled);
        }
        if (InitEvent != null)
        {
            InitEvent();
        }
        return true;
    }

    public bool HasAssetBundle(string assetBundleName)
    {
        return _assetBundleConfig.HasAssetBundleInfo(assetBundleName.ToLower());
    }

    /// <summary>
    /// 加载AB包
    /// </summary>
    public AssetBundleCache LoadAssetBundleAsync(string assetBundleName)
    {
        // Lower-casing here makes the same key reach the cache dictionary and the failed list.
        assetBundleName = assetBundleName.ToLowerInvariant();

        var assetBundleInfo = _assetBundleConfig.GetAssetBundleInfo(assetBundleName);
        // The config reports an unknown bundle through an info whose name is empty.
        if (string.IsNullOrEmpty(assetBundleInfo.name))
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Failed to find asset bundle info: {0}!", assetBundleName));
            return null;
        }

        return RecursionLoadAssetAsyncFromLocalFile(assetBundleName, null);
    }

    /// <summary>
    /// 递归加载AB包，用于依赖包处理
    /// 作用：
    ///     用于处理依赖后缀，将依赖的AB包先加载
    /// checkloop:
    ///     参数二：主要用来检测依赖后缀的依赖加载，存储每次依赖的后缀，进而减少重复判断
    /// return:
    ///     返回该依赖后缀对应的资源块
    /// </summary>
    private AssetBundleCache RecursionLoadAssetAsyncFromLocalFile(string assetName, Dictionary<string, int> checkloop)
    {
        // One checkloop is shared across the whole recursion, so each dependency name is visited
        // once even when several bundles share it. Example: A depends on B and C, and B on C; the
        // load order is C (reached through B), then B, then C is skipped, then A.
        if (checkloop == null)
            checkloop = new Dictionary<string, int>();

        var directDependencies = _assetBundleManifest.GetDirectDependencies(assetName);

        foreach (var packageName in directDependencies)
        {
            if (!checkloop.ContainsKey(packageName))
            {
                checkloop.Add(packageName, 1);
                RecursionLoadAssetAsyncFromLocalFile(packageName, checkloop);
            }
        }
        // The same checkloop is handed to Init of each newly created cache.
        return LoadAssetBundleAyncImpl(assetName, checkloop);
    }

    private AssetBundleCache LoadAssetBundleAyncImpl(string assetBundleName, Dictionary<string, int> checkloop)
    {
        if (_failedList.Contains(assetBundleName))
            return null;

        AssetBundleCache assetBundleCache;
        if (_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            // An existing cache only gains a reference; no new coroutine starts, even while its
            // earlier load is still running.
            assetBundleCache.Acquire();
        }
        else
        {
            AssetBundleInfo assetBundleInfo = _assetBundleConfig.GetAssetBundleInfo(assetBundleName);

            // The lowest bit of miscFlag marks a common bundle, passed to both cache Init and the
            // load.
            bool isCommon = ((assetBundleInfo.miscFlag & 0x01) != 0);
            
            assetBundleCache = _assetBundleCachePool.Get();
            assetBundleCache.Init(assetBundleName, isCommon, checkloop);
            // The cache is registered before the coroutine starts, so a second request made during
            // loading finds it and acquires it instead of starting another load.
            AddToCache(assetBundleCache);

            StartCoroutine(
                assetBundleCache.LoadAssetBundleAsync(assetBundleName,
                    isCommon, LoadAssetBundleAyncFailed, LoadAssetBundleAyncFinished));
        }
        return assetBundleCache;
    }

    private void LoadAssetBundleAyncFailed(string assetBundleName)
    {
        if (Global.DEBUG)
            Debug.LogWarning("Failed to load asset bundle: " + assetBundleName);

        // A failed bundle is removed from both collections and returned to the pool, then its name
        // is added to the failed list.
        if (_assetBundleCacheDict.ContainsKey(assetBundleName))
        {
            AssetBundleCache assetBundleCache = null;
            _assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache);

            _assetBundleCacheDict.Remove(assetBundleName);
            _assetBundleCacheList.Remove(assetBundleName);

            _assetBundleCachePool.Release(assetBundleCache);
        }
        _failedList.Add(assetBundleName);
    }

    private void LoadAssetBundleAyncFinished(AssetBundleCache assetBundleCache)
    {
    }

    private void AddToCache(AssetBundleCache assetBundleCache)
    {
        var assetBundleName = assetBundleCache.AssetBundleName;
        // A name already in the dictionary is ignored; the list check only logs when the list
        // holds a name the dictionary lacked, meaning the two collections disagree.
        if (_assetBundleCacheDict.ContainsKey(assetBundleName))
        {
            return;
        }

        _assetBundleCacheDict.Add(assetBundleName, assetBundleCache);
        if (_assetBundleCacheList.Contains(assetBundleName))
        {
            Debug.LogErrorFormat("already contains :{0} in _assetBundleCacheList", assetBundleName);
            return;
        }
        _assetBundleCacheList.Add(assetBundleName);
    }

    /// <summary>
    /// Synchronous counterpart of LoadAssetBundleAsync with the same name check and dependency
    /// walk.
    /// </summary>
    public AssetBundleCache LoadAssetBundle(string assetBundleName)
    {
        assetBundleName = assetBundleName.ToLowerInvariant();

        var assetBundleInfo = _assetBundleConfig.GetAssetBundleInfo(assetBundleName);
        if (string.IsNullOrEmpty(assetBundleInfo.name))
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Failed to find asset bundle info: {0}!", assetBundleName));
            return null;
        }

        return RecursionLoadAssetFromLocalFile(assetBundleName, null);
    }

    private AssetBundleCache RecursionLoadAssetFromLocalFile(string assetName, Dictionary<string, int> checkloop)
    {
        if (checkloop == null)
            checkloop = new Dictionary<string, int>();

        var directDependencies = _assetBundleManifest.GetDirectDependencies(assetName);

        foreach (var packageName in directDependencies)
        {
            if (!checkloop.ContainsKey(packageName))
            {
                checkloop.Add(packageName, 1);
                RecursionLoadAssetFromLocalFile(packageName, checkloop);
            }
        }
        return LoadAssetBundleImpl(assetName, checkloop);
    }

    private AssetBundleCache LoadAssetBundleImpl(string assetBundleName, Dictionary<string, int> checkloop)
    {
        if (_failedList.Contains(assetBundleName))
            return null;

        AssetBundleInfo assetBundleInfo = _assetBundleConfig.GetAssetBundleInfo(assetBundleName);

        bool isCommon = ((assetBundleInfo.miscFlag & 0x01) != 0);
        
        AssetBundleCache assetBundleCache = null;
        if (_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            // A cache whose load is not finished, such as one with an asynchronous load pending,
            // is loaded synchronously through the same object; only a finished cache gets Acquire.
            if (!assetBundleCache.IsLoadFinished)
            {
                assetBundleCache.LoadAssetBundle(assetBundleName, isCommon, LoadAssetBundleAyncFailed, LoadAssetBundleAyncFinished);
            }
            else
            {
                assetBundleCache.Acquire();   
            }
            return assetBundleCache;
        }

        assetBundleCache = _assetBundleCachePool.Get();
        assetBundleCache.Init(assetBundleName, isCommon, checkloop);
        AddToCache(assetBundleCache);
        assetBundleCache.LoadAssetBundle(assetBundleName, isCommon,
            LoadAssetBundleAyncFailed, LoadAssetBundleAyncFinished);
        return assetBundleCache;
    }

    public static string GetStreamingAssetsFullPath(string bundleName)
    {
        var dir = ResourceManager.StreamingAssetsPath;
        // 优先检测数据包
        foreach (var packageName in LhslGameUpdateConfig.AllPackage)
        {
            // Packages are tried in AllPackage order and the first existing file wins; the path is
            // plain concatenation, so "X/" + "p/" + "b" gives "X/p/b" and separators must sit in
            // the parts. An empty string means no package has the file.
            string path = string.Format("{0}{1}{2}", dir, packageName, bundleName);
            if (File.Exists(path))
            {
                return path;
            }
        }
        return string.Empty;
    }

    public static string GetPersistentDataPathFullPath(string bundleName)
    {
        // The shared builder is cleared first, and its text is copied into dir before the loop, so
        // later reuse of the builder does not change dir.
        StringBuilder sb = Global.defaultStringBuilder;
        sb.Clear();
        var dir = sb.Append(GameUpdate.FileUtil.PersistentDataPath).Append(GameUpdate.FileUtil.externalDirectory).ToString();
        // 优先检测数据包
        foreach (var packageName in LhslGameUpdateConfig.AllPackage)
        {
            string path = string.Format("{0}{1}{2}", dir, packageName, bundleName);
            if (File.Exists(path))
            {
                return path;
            }
        }
        return string.Empty;
    }

    public string GetAssetBundleFullPath(string bundleName)
    {
        string result = Singleton<GameUpdate.ResourceManagerImpl>.Instance.GetResourceFileName(bundleName);
        // A name found by ResourceManagerImpl is preferred; otherwise the path under
        // StreamingAssetsPath_fb1 is used.
        if (string.IsNullOrEmpty(result))
        {
            result = Path.Combine(ResourceManager.StreamingAssetsPath_fb1, bundleName);
        }
        return result;
    }

    public bool IsExistAssetBundle(string bundleName)
    {
        string fileName = Singleton<GameUpdate.ResourceManagerImpl>.Instance.GetResourceFileName(bundleName);
        return !string.IsNullOrEmpty(fileName);
    }

    public AssetBundle LoadBundle(string bundleName)
    {
        string bundlePath = GetAssetBundleFullPath(bundleName);

        // LoadFromFile gives null on failure, which is logged and passed back for the caller to
        // check.
        var bundle = AssetBundle.LoadFromFile(bundlePath);
        if (bundle == null)
            Debug.LogError(string.Format("Failed to AssetBundle.LoadFromFile {0}!", bundlePath));
        return bundle;
    }

    /// <summary>
    /// 结尾释放单个prefab资源
    /// </summary>
    public void ReleaseAssetBundle(string assetBundleName)
    {
        assetBundleName = assetBundleName.ToLowerInvariant();
        var assetBundleInfo = _assetBundleConfig.GetAssetBundleInfo(assetBundleName);
        if (string.IsNullOrEmpty(assetBundleInfo.name))
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Failed to find asset bundle info: {0}!", assetBundleName));
            return;
        }

        ReleaseAssetBundel(assetBundleName);
    }

    private void ReleaseAssetBundel(string assetName)
    {
        // GetAllDependencies gives the full transitive set, unlike the loaders that walk direct
        // dependencies, so every dependency loses one reference per release of this bundle.
        var directDependencies = _assetBundleManifest.GetAllDependencies(assetName);

        foreach (var packageName in directDependencies)
        {
            ReleaseAssetBundleImpl(packageName);
        }
        //释放和此资源同目录的资源包
        ReleaseAssetBundleImpl(assetName);
    }

    /// <summary>
    /// 释放AB包
    /// 内部引用计数
    /// </summary>
    private void ReleaseAssetBundleImpl(string assetBundleName)
    {
        AssetBundleCache assetBundleCache;
        if (_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            // Only the reference is dropped; the cache stays in both collections until
            // UnloadBundleCache finds it expired or UnloadAssetBundleImpl removes it.
            assetBundleCache.Release();
        }
    }

    public void UnloadAssetBundleByPrefab(string prefabName)
    {
        string bundleName = string.Empty;
        ResourcePathConfig.ResourcePath rp = ResourceManager.GetResourcePath(prefabName);
        if (rp.name != string.Empty)
        {
            // The bundle name from the resource path is lower-cased to match cache keys.
            bundleName = rp.assetBundleName.ToLower();
            UnloadAssetBundle(bundleName);
        }
        else
        {
            if(Global.DEBUG)
                Debug.LogWarning(string.Format("Can't find ResourcePath for:{0}", prefabName));
        }
    }

    /// <summary>
    /// 结尾释放单个prefab资源
    /// 卸载单个AB包
    /// </summary>
    public void UnloadAssetBundle(string assetBundleName)
    {
        // The name is used as given; cache keys are lower-case, as UnloadAssetBundleByPrefab
        // supplies.
        var assetBundleInfo = _assetBundleConfig.GetAssetBundleInfo(assetBundleName);
        if (string.IsNullOrEmpty(assetBundleInfo.name))
        {
            if (Global.DEBUG)
                Debug.LogWarning(string.Format("Failed to find asset bundle info: {0}!", assetBundleName));
            return;
        }

        UnloadAssetBundel(assetBundleName);
    }

    private void UnloadAssetBundel(string assetName)
    {
        // Each dependency is released and possibly unloaded before the bundle itself.
        var directDependencies = _assetBundleManifest.GetAllDependencies(assetName);

        foreach (var packageName in directDependencies)
        {
            if (Global.LOG)
                Debug.Log(string.Format("UnloadAssetBundel assetName:{0}, dependencies:{1}", assetName, packageName));
            UnloadAssetBundleImpl(packageName);
        }
        //卸载和此资源同目录的资源包
        if (Global.LOG)
            Debug.Log(string.Format("UnloadAssetBundel assetName:{0}", assetName));

        UnloadAssetBundleImpl(assetName);
    }

    /// <summary>
    /// 卸载AB包
    /// </summary>
    private void UnloadAssetBundleImpl(string assetBundleName)
    {
        AssetBundleCache assetBundleCache;
        if (!_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
            return;

        // The reference is dropped first; resident caches and caches still in use then stay, and
        // only others are removed from both collections, unloaded and pooled.
        assetBundleCache.Release();

        if (assetBundleCache.IsResident)
            return;

        if (assetBundleCache.IsUsed)
            return;

        _assetBundleCacheDict.Remove(assetBundleName);
        _assetBundleCacheList.Remove(assetBundleName);
        assetBundleCache.Unload();
        _assetBundleCachePool.Release(assetBundleCache);

        if (Global.LOG)
            Debug.Log(string.Format("Asset bundle {0} unload, left count: {1}.", 
                assetBundleName, _assetBundleCacheList.Count));
    }

    /// <summary>
    ///  查找之前从本地文件读取的AssetBundleCache
    /// </summary>
    /// <param name="assetBundleName"></param>
    /// <returns>如果不存在返回null</returns>
    public AssetBundleCache FindAssetBundleCache(string assetBundleName)
    {
        // Lower-casing matches the keys the load methods store; null means no cache holds that
        // name.
        assetBundleName = assetBundleName.ToLower();
        AssetBundleCache assetBundleCache = null;
        if (_assetBundleCacheDict.TryGetValue(assetBundleName, out assetBundleCache))
        {
            return assetBundleCache;
        }
        return null;
    }
}
