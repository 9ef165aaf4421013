/*
 * Loads assets from Resources by name, either at once or through queued async requests, and keeps
 * them in a name-keyed cache unless the caller opts out. Async loads share one LoadTask per name.
 * Update polls these tasks, finishes the done ones highest priority first, caches each asset and
 * then runs the task's callbacks. On top of the cache, object pools keyed by group and prefab name
 * move instances between a despawned list, inactive under a lazily created root, and a spawned
 * list. Static helpers read, write, copy and delete files under the persistent data path.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// 资源管理：按名字同步/异步加载 Prefab、配置(ScriptableObject)、文本、贴图，缓存加载完成的 Prefab，
/// 创建实例，按组预生成并回收实例(对象池)；静态方法读写可写目录(PersistentDataPath)下的文本文件。
/// 资源通过 Resources 加载，名字即资源名。
/// </summary>
public class ResourceManager : Singleton<ResourceManager>
{
    /// <summary>
    /// One pending async load. The requested type is kept so the finished asset can be converted
    /// for the callers, and the callbacks run with their params in the order they were added.
    /// </summary>
    private class LoadTask
    {
        public string name;
        public Type type;
        public ResourceRequest request;
        public ResourcePriority priority;
        public List<KeyValuePair<Callback<Object, object>, object>> callbackList
            = new List<KeyValuePair<Callback<Object, object>, object>>();
    }

    /// <summary>
    /// Pool for one prefab in one group. An instance sits in spawnedList while handed out and in
    /// despawnedList while inactive under the pool root.
    /// </summary>
    private class SpawnPool
    {
        public Object prefab;
        public List<GameObject> spawnedList = new List<GameObject>();
        public List<GameObject> despawnedList = new List<GameObject>();
    }

    // 加载完成并保留的资源
    private Dictionary<string, Object> _prefabDict = new Dictionary<string, Object>();
    // 正在异步加载的资源
    private Dictionary<string, LoadTask> _loadingDict = new Dictionary<string, LoadTask>();
    /// <summary>
    /// Scratch list reused by Update, so finished tasks are removed from the loading dictionary
    /// only after its enumeration ends.
    /// </summary>
    private List<LoadTask> _finishedTaskList = new List<LoadTask>();
    // 组名 -> (Prefab名 -> 对象池)
    private Dictionary<string, Dictionary<string, SpawnPool>> _spawnPoolDict
        = new Dictionary<string, Dictionary<string, SpawnPool>>();
    /// <summary>
    /// Created on first use by PoolRoot as a child of this manager's transform.
    /// </summary>
    private Transform _poolRoot;

    #region Paths

    /// <summary>可写目录，以 "/" 结尾</summary>
    public static string PersistentDataPath
    {
        get { return Application.persistentDataPath + "/"; }
    }

    /// <summary>包内只读目录，以 "/" 结尾</summary>
    public static string StreamingAssetsPath
    {
        get { return Application.streamingAssetsPath + "/"; }
    }

    /// <summary>包内只读目录，用于 Path.Combine</summary>
    public static string StreamingAssetsPath_fb1
    {
        get { return Application.streamingAssetsPath; }
    }

    /// <summary>
    /// Falls back to an entry with every field empty when the config manager or its path table is
    /// missing, so callers get a non-null value in those cases.
    /// </summary>
    public static ResourcePathConfig.ResourcePath GetResourcePath(string prefabName)
    {
        ConfigManager configMgr = Singleton<ConfigManager>.Instance;
        ResourcePathConfig pathConfig = configMgr != null ? configMgr.ResourcePath : null;
        if (pathConfig == null || pathConfig.Path == null)
        {
            return new ResourcePathConfig.ResourcePath { name = string.Empty, assetBundleName = string.Empty, path = string.Empty };
        }
        return pathConfig.Path.FindResourcePath(prefabName);
    }

    #endregion

    #region Text file

    /// <summary>读取可写目录下的文本文件，不存在时返回空串</summary>
    public static string LoadTextFile(string fileName, string extension = ".txt", bool ignoreNotExist = false)
    {
        // fileName may include subfolders. For example, "save/a" with the default extension gives
        // PersistentDataPath + "save/a.txt".
        string filePath = PersistentDataPath + fileName + extension;
        if (!File.Exists(filePath))
        {
            // The missing-file message is logged only when the caller did not ask to ignore it and
            // logging is on. The empty string is returned either way.
            if (!ignoreNotExist && Global.LOG)
            {
                Debug.Log(string.Format("Text file {0} not exist.", filePath));
            }
            return string.Empty;
        }
        return File.ReadAllText(filePath, Encoding.UTF8);
    }

    /// <summary>把文本写到可写目录下，目录不存在时创建</summary>
    public static void SaveTextFile(string fileName, string content, string extension = ".txt")
    {
        string filePath = PersistentDataPath + fileName + extension;
        string directory = Path.GetDirectoryName(filePath);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        // Writes UTF-8 without a byte order mark. A null content is written as an empty file.
        File.WriteAllText(filePath, content ?? string.Empty, new UTF8Encoding(false));
    }

    /// <summary>
    /// Creates the destination folder when needed. A missing source only logs a warning, and only
    /// when Global.DEBUG is set, then returns without copying.
    /// </summary>
    public static void CopyFile(string srcFilePath, string destFilePath)
    {
        if (!File.Exists(srcFilePath))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Copy file failed, {0} not exist!", srcFilePath));
            }
            return;
        }
        string directory = Path.GetDirectoryName(destFilePath);
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.Copy(srcFilePath, destFilePath, true);
    }

    public static void DeleteFile(string filePath, bool ignoreNotExist = false)
    {
        if (!File.Exists(filePath))
        {
            if (!ignoreNotExist && Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Delete file failed, {0} not exist!", filePath));
            }
            return;
        }
        File.Delete(filePath);
    }

    #endregion

    #region Load

    /// <summary>
    /// Returns the cached asset when there is one. Otherwise it loads the asset synchronously,
    /// caches it unless isUnload is true, and converts it to T.
    /// </summary>
    public T LoadPrefab<T>(string name, bool isUnload = false) where T : Object
    {
        if (string.IsNullOrEmpty(name))
        {
            return null;
        }

        Object prefab;
        // A cached entry that compares equal to null, such as a destroyed object, is treated as
        // missing and loaded again.
        if (!_prefabDict.TryGetValue(name, out prefab) || prefab == null)
        {
            prefab = Resources.Load(name, GetLoadType(typeof(T)));
            if (prefab == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Failed to load prefab {0}!", name));
                }
                return null;
            }
            if (!isUnload)
            {
                _prefabDict[name] = prefab;
            }
        }
        return ConvertAsset<T>(prefab);
    }

    /// <summary>
    /// path and assetBundleName are not used. The call goes straight to the name-based load.
    /// </summary>
    public T LoadPrefab<T>(string path, string assetBundleName, string name, bool isUnload) where T : Object
    {
        return LoadPrefab<T>(name, isUnload);
    }

    /// <summary>异步加载，返回是否开始加载(或已加载)；加载完成后调用 callback(prefab, param)</summary>
    public bool LoadPrefabAsync<T>(string name, ResourcePriority priority = ResourcePriority.Normal, bool isUnload = false,
        Callback<Object, object> callback = null, object param = null, bool isAddAsyncTask = false, bool checkDependency = false)
        where T : Object
    {
        if (string.IsNullOrEmpty(name))
        {
            return false;
        }

        Object prefab;
        // For a cached asset the callback runs at once, inside this call, and isUnload is not
        // consulted.
        if (_prefabDict.TryGetValue(name, out prefab) && prefab != null)
        {
            if (callback != null)
            {
                callback(ConvertAsset<T>(prefab), param);
            }
            return true;
        }

        LoadTask task;
        // Only one request exists per name. A second call for a name that is already loading just
        // adds its callback to the existing task.
        if (!_loadingDict.TryGetValue(name, out task))
        {
            Type type = GetLoadType(typeof(T));
            ResourceRequest request = Resources.LoadAsync(name, type);
            // A null asset here counts as a failed load: no task is stored and false is returned.
            if (request.asset == null)
            {
                if (Global.DEBUG)
                {
                    Debug.LogWarning(string.Format("Failed to load prefab {0} async!", name));
                }
                return false;
            }
            // type stores typeof(T), not the load type. As a result, every callback of this task
            // gets the asset converted to the T of the call that created the task.
            task = new LoadTask { name = name, type = typeof(T), request = request, priority = priority };
            _loadingDict.Add(name, task);
        }
        else
        {
            // Priority can only rise. A later request with a lower priority never lowers a task
            // that is already queued higher.
            if (priority > task.priority)
            {
                task.priority = priority;
            }
        }

        if (callback != null)
        {
            task.callbackList.Add(new KeyValuePair<Callback<Object, object>, object>(callback, param));
        }
        return true;
    }

    public bool LoadPrefabAsync<T>(string path, string assetBundleName, string name, ResourcePriority priority, bool isUnload)
        where T : Object
    {
        // path and assetBundleName are dropped, and no callback is registered.
        return LoadPrefabAsync<T>(name, priority, isUnload);
    }

    public bool LoadPrefabAsync<T>(string name, string path, string assetBundleName, Callback<Object, object> callback,
        ResourcePriority priority, bool isUnload) where T : Object
    {
        // path and assetBundleName are dropped. The callback is registered with a null param.
        return LoadPrefabAsync<T>(name, priority, isUnload, callback);
    }

    /// <summary>没有在加载中(已加载完成、加载失败或没有加载)</summary>
    public bool IsFinishLoad(string name)
    {
        return !_loadingDict.ContainsKey(name);
    }

    /// <summary>已加载完成并保留</summary>
    public bool IsInFinishedList(string name)
    {
        Object prefab;
        return _prefabDict.TryGetValue(name, out prefab) && prefab != null;
    }

    public T GetPrefab<T>(string name) where T : Object
    {
        Object prefab;
        if (!_prefabDict.TryGetValue(name, out prefab))
        {
            return null;
        }
        // Unlike IsInFinishedList, a cached null entry still passes through ConvertAsset, which
        // returns null for it. A missing name also returns null.
        return ConvertAsset<T>(prefab);
    }

    public void UnloadPrefab(string name)
    {
        if (string.IsNullOrEmpty(name))
        {
            return;
        }
        // Only the cache entry is removed. An async load still pending for this name stores its
        // asset again when Update finishes it.
        _prefabDict.Remove(name);
    }

    public string LoadTextAsset(string name)
    {
        // Loaded with isUnload set, so text assets are never cached and every call loads them
        // again.
        TextAsset textAsset = LoadPrefab<TextAsset>(name, true);
        return textAsset != null ? textAsset.text : string.Empty;
    }

    public Texture LoadTextureAsset(string textureName, string assetBundleName, bool isUnload)
    {
        return LoadPrefab<Texture>(textureName, isUnload);
    }

    void Update()
    {
        if (_loadingDict.Count == 0)
        {
            return;
        }

        // Done tasks are collected first, because removing them from _loadingDict while
        // enumerating its Values would throw.
        foreach (LoadTask task in _loadingDict.Values)
        {
            if (task.request.isDone)
            {
                _finishedTaskList.Add(task);
            }
        }
        // 高优先级先完成
        _finishedTaskList.Sort((a, b) => b.priority.CompareTo(a.priority));

        // The sort is descending by the enum's value, so a higher-priority task runs its callbacks
        // before other tasks that finished in the same frame.
        for (int i = 0; i < _finishedTaskList.Count; ++i)
        {
            LoadTask task = _finishedTaskList[i];
            // Removal and caching happen before the callbacks run. A callback that asks for the
            // same name therefore gets the cached asset at once instead of starting a new task.
            _loadingDict.Remove(task.name);
            Object prefab = task.request.asset;
            // isUnload 只卸载资源包，加载完的资源留给 GetPrefab 取
            _prefabDict[task.name] = prefab;
            Object converted = ConvertAsset(prefab, task.type);
            for (int j = 0; j < task.callbackList.Count; ++j)
            {
                KeyValuePair<Callback<Object, object>, object> kvp = task.callbackList[j];
                kvp.Key(converted, kvp.Value);
            }
        }
        _finishedTaskList.Clear();
    }

    #endregion

    #region Instance

    public T CreateInstance<T>(string name) where T : Object
    {
        GameObject prefab = LoadPrefab<GameObject>(name);
        if (prefab == null)
        {
            return null;
        }
        return CreateInstance<T>(prefab);
    }

    public static T CreateInstance<T>(Object prefab) where T : Object
    {
        if (prefab == null)
        {
            return null;
        }
        Object instance = Object.Instantiate(prefab);
        // Replaces the name Unity gives the clone, so the instance carries the prefab's exact name
        // without the "(Clone)" suffix.
        instance.name = prefab.name;
        // When T is a component type, the component is fetched from the new GameObject. The result
        // is null if the GameObject has no such component.
        return ConvertAsset<T>(instance);
    }

    #endregion

    #region Spawn pool

    /// <summary>异步加载 prefab，加载完成后预生成 count 个实例放入组 group 的对象池</summary>
    public void PreSpawn(string group, string prefabName, int count)
    {
        // A cached prefab is pooled at once. Otherwise group, name and count are packed into an
        // object array, which OnPreSpawnPrefabLoaded unpacks in the same order.
        if (IsInFinishedList(prefabName))
        {
            PreSpawnSync(group, prefabName, count);
            return;
        }
        LoadPrefabAsync<Object>(prefabName, ResourcePriority.Normal, false, OnPreSpawnPrefabLoaded,
            new object[] { group, prefabName, count });
    }

    private void OnPreSpawnPrefabLoaded(Object prefab, object param)
    {
        object[] args = (object[])param;
        PreSpawnImpl((string)args[0], (string)args[1], prefab, (int)args[2]);
    }

    /// <summary>同步加载 prefab 并预生成 count 个实例</summary>
    public void PreSpawnSync(string group, string prefabName, int count)
    {
        Object prefab = LoadPrefab<Object>(prefabName);
        if (prefab == null)
        {
            return;
        }
        PreSpawnImpl(group, prefabName, prefab, count);
    }

    /// <summary>贴图列表只需加载，不生成实例</summary>
    public void PreSpawnTexture(string group, string prefabName, int count)
    {
        // count is ignored. Passing 0 registers the pool without creating any instances.
        PreSpawnImpl(group, prefabName, LoadPrefab<Object>(prefabName), 0);
    }

    /// <summary>动画列表只需加载，不生成实例</summary>
    public void PreSpawnAnimation(string group, string prefabName, int count)
    {
        // Same as PreSpawnTexture: count is ignored and only the pool is registered.
        PreSpawnImpl(group, prefabName, LoadPrefab<Object>(prefabName), 0);
    }

    private void PreSpawnImpl(string group, string prefabName, Object prefab, int count)
    {
        if (prefab == null)
        {
            return;
        }

        // An existing pool keeps the prefab it was made with. The prefab passed in now is used
        // only when a missing pool has to be created.
        SpawnPool pool = FindSpawnPool(group, prefabName);
        if (pool == null)
        {
            Dictionary<string, SpawnPool> groupDict;
            if (!_spawnPoolDict.TryGetValue(group, out groupDict))
            {
                groupDict = new Dictionary<string, SpawnPool>();
                _spawnPoolDict.Add(group, groupDict);
            }
            pool = new SpawnPool { prefab = prefab };
            groupDict.Add(prefabName, pool);
        }

        // The pool is registered before this check, so an asset that is neither a GameObject nor a
        // Component still yields a pool with no instances.
        GameObject prefabObject = prefab as GameObject ?? (prefab is Component ? ((Component)prefab).gameObject : null);
        if (prefabObject == null)
        {
            return;
        }
        // Counts both lists, so the pool is topped up to count in total. With 2 spawned and 1
        // despawned, a count of 5 creates 2 more, and a count at or below the total creates none.
        for (int i = pool.spawnedList.Count + pool.despawnedList.Count; i < count; ++i)
        {
            GameObject instance = (GameObject)Object.Instantiate(prefabObject, PoolRoot);
            instance.name = prefabObject.name;
            instance.SetActive(false);
            pool.despawnedList.Add(instance);
        }
    }

    public bool IsPreSpawned(string group, string prefabName)
    {
        return FindSpawnPool(group, prefabName) != null;
    }

    public int GetSpawnedCount(string group, string prefabName)
    {
        SpawnPool pool = FindSpawnPool(group, prefabName);
        if (pool == null)
        {
            return 0;
        }
        // Destroyed instances are purged first, so the count covers only live ones.
        pool.spawnedList.RemoveAll(go => go == null);
        return pool.spawnedList.Count;
    }

    /// <summary>回收组 group 中 prefab 的所有实例</summary>
    public void DespawnAll(string group, string prefabName)
    {
        SpawnPool pool = FindSpawnPool(group, prefabName);
        if (pool == null)
        {
            return;
        }
        for (int i = 0; i < pool.spawnedList.Count; ++i)
        {
            GameObject instance = pool.spawnedList[i];
            if (instance == null)
            {
                continue;
            }
            instance.SetActive(false);
            // Passing false keeps each instance's local position, rotation and scale when it is
            // moved under the root.
            instance.transform.SetParent(PoolRoot, false);
            pool.despawnedList.Add(instance);
        }
        pool.spawnedList.Clear();
    }

    /// <summary>从组 group 的对象池取出一个实例(池空时新建)放到指定位置，prefab 未加载时同步加载</summary>
    public Transform Spawn(string group, string prefabName, Vector3 position, Quaternion rotation, Transform parent)
    {
        SpawnPool pool = FindSpawnPool(group, prefabName);
        if (pool == null)
        {
            // A missing pool is created on demand with no prewarmed instances, loading the prefab
            // synchronously.
            PreSpawnSync(group, prefabName, 0);
            pool = FindSpawnPool(group, prefabName);
        }
        GameObject prefabObject = pool == null ? null
            : pool.prefab as GameObject ?? (pool.prefab is Component ? ((Component)pool.prefab).gameObject : null);
        if (prefabObject == null)
        {
            return null;
        }

        GameObject instance = null;
        // Takes instances from the end of the list, discarding destroyed entries until a live one
        // is found or the list is empty.
        while (instance == null && pool.despawnedList.Count > 0)
        {
            instance = pool.despawnedList[pool.despawnedList.Count - 1];
            pool.despawnedList.RemoveAt(pool.despawnedList.Count - 1);
        }
        if (instance == null)
        {
            // The new instance is parented to the pool root first and moved to the requested
            // parent below.
            instance = (GameObject)Object.Instantiate(prefabObject, PoolRoot);
            instance.name = prefabObject.name;
        }
        Transform instanceTransform = instance.transform;
        // Reparenting happens before the position and rotation writes, which are world-space, so
        // the instance lands at the given world pose under any parent. A null parent puts it at
        // the scene root.
        instanceTransform.SetParent(parent, false);
        instanceTransform.position = position;
        instanceTransform.rotation = rotation;
        instance.SetActive(true);
        pool.spawnedList.Add(instance);
        return instanceTransform;
    }

    /// <summary>把 Spawn 取出的实例放回组 group 的对象池，不是该池的实例返回 false</summary>
    public bool Despawn(string group, string prefabName, Transform instance)
    {
        SpawnPool pool = FindSpawnPool(group, prefabName);
        // Remove succeeds only for an instance that is in this pool's spawned list. An instance
        // from another pool, or one already despawned, returns false and is never added to the
        // despawned list twice.
        if (pool == null || instance == null || !pool.spawnedList.Remove(instance.gameObject))
        {
            return false;
        }
        instance.gameObject.SetActive(false);
        instance.SetParent(PoolRoot, false);
        pool.despawnedList.Add(instance.gameObject);
        return true;
    }

    private SpawnPool FindSpawnPool(string group, string prefabName)
    {
        Dictionary<string, SpawnPool> groupDict;
        SpawnPool pool;
        // Dictionary lookups throw on a null key, so group and prefabName must not be null.
        if (_spawnPoolDict.TryGetValue(group, out groupDict) && groupDict.TryGetValue(prefabName, out pool))
        {
            return pool;
        }
        return null;
    }

    private Transform PoolRoot
    {
        get
        {
            if (_poolRoot == null)
            {
                _poolRoot = new GameObject("SpawnPool").transform;
                _poolRoot.SetParent(transform, false);
            }
            return _poolRoot;
        }
    }

    #endregion

    // 组件按其所在的 GameObject 加载
    private static Type GetLoadType(Type type)
    {
        // For example, T = Transform loads a GameObject, while T = Texture loads a Texture.
        return typeof(Component).IsAssignableFrom(type) ? typeof(GameObject) : type;
    }

    private static T ConvertAsset<T>(Object asset) where T : Object
    {
        return ConvertAsset(asset, typeof(T)) as T;
    }

    // 异步加载完成时只知道类型，与同步路径同样转换
    private static Object ConvertAsset(Object asset, Type type)
    {
        // Returns the asset as it is when it already has the type. A GameObject is converted to
        // the requested component, a component is converted to its GameObject, and any other
        // mismatch gives null. For example, a loaded GameObject requested as Transform returns its
        // transform.
        if (asset == null || type.IsInstanceOfType(asset))
        {
            return asset;
        }
        GameObject go = asset as GameObject;
        if (go != null)
        {
            return go.GetComponent(type);
        }
        Component component = asset as Component;
        if (component != null && type == typeof(GameObject))
        {
            return component.gameObject;
        }
        return null;
    }
}
