/*
 * Keeps the external resource folder in step with the server. UpdateResourceList downloads and
 * parses the server list and compares each entry with the local list file by name, version and
 * file presence, queuing what differs. UpdateNeedResourceFile then downloads the queue one file at
 * a time, checks each size, writes the file and rewrites the local list after every success, so a
 * later run skips what already arrived. Both run as coroutines, and the start methods stop any
 * running coroutine first. LoadPrefabAsync separately loads AssetBundles and caches them until
 * UnloadAssetBundle frees them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

namespace GameUpdate {
    /// <summary>
    /// 资源更新：从资源下载地址(AppConst.ResourceUrl)取服务器的资源列表(每行 "资源名,版本,大小")，与可写目录下
    /// 外部资源目录中的本地列表比较，下载版本不同或本地没有的资源(只限给出的子包目录，不给时全部)，
    /// 下载完一个就记入本地列表。状态、进度、结果通过事件通知；一个子包的资源都更新好时通知 OnSubSuccessEvent。
    /// </summary>
    public class ResourceUpdateManager : Singleton<ResourceUpdateManager> {
        /// <summary>
        /// Stored in the external folder, in the same "name,version,size" line format as the server
        /// list.
        /// </summary>
        public const string LOCAL_RESOURCE_LIST = "ResourceList.txt";

        /// <summary>
        /// One list line. Server entries are also stored into _localList after download, so
        /// reference equality later means the entry was downloaded in this session.
        /// </summary>
        private class ResourceInfo {
            public string name;
            public string version;
            public long size;
        }

        public event Callback<ResourceUpdateState> OnResourUpdateStateChangedEvent;
        public event Callback<long, int> OnResourceUpdateProgressEvent;  // 已下载字节数，已下载个数
        public event Callback<string, bool> OnSubSuccessEvent;           // 子包目录，是否下载过资源

        private string _resourceListFileName;
        private LhslGameUpdateConfig _config;
        /// <summary>
        /// A null value means every package is selected.
        /// </summary>
        private string[] _folders;
        private ResourceUpdateState _updateState = ResourceUpdateState.UpdateInit;
        private ResourceUpdateResult _updateResult = ResourceUpdateResult.Success;
        /// <summary>
        /// Filled by UpdateResourceList and reused as-is when StartUpdateNeedResourceFile retries.
        /// </summary>
        private List<ResourceInfo> _needUpdateList = new List<ResourceInfo>();
        /// <summary>
        /// Maps each name to the entry now on disk; it is loaded from the list file and updated
        /// after each download.
        /// </summary>
        private Dictionary<string, ResourceInfo> _localList = new Dictionary<string, ResourceInfo>();
        /// <summary>
        /// Holds one "name error" message per failure, and is cleared at the start of each phase.
        /// </summary>
        private List<string> _fileErrorMsgList = new List<string>();
        private long _needUpdateAllSize;
        private long _currentUpdateAllSize;
        private int _updateSuccessCount;
        /// <summary>
        /// Set when downloads begin, and used by GetRemaintTime to compute the rate.
        /// </summary>
        private float _startTime;
        /// <summary>
        /// Parallel lists: the name at index i belongs to the bundle at index i, so both are added
        /// to and cleared together.
        /// </summary>
        private List<AssetBundle> _loadedBundles = new List<AssetBundle>();
        private List<string> _loadedBundleNames = new List<string>();

        public ResourceUpdateState UpdateState { get { return _updateState; } }
        public ResourceUpdateResult UpdateResult { get { return _updateResult; } }
        public int NeedUpdateCount { get { return _needUpdateList.Count; } }
        public int UpdateSuccessCount { get { return _updateSuccessCount; } }
        public long NeedUpdateAllSize { get { return _needUpdateAllSize; } }
        public long CurrentUpdateAllSize { get { return _currentUpdateAllSize; } }
        public List<string> FileErrorMsgList { get { return _fileErrorMsgList; } }

        private static string ExternalPath {
            // Resource names and the local list name are concatenated directly onto this root.
            get { return FileUtil.PersistentDataPath + FileUtil.externalDirectory; }
        }

        public void Init(string resourceListFileName, LhslGameUpdateConfig config) {
            _resourceListFileName = resourceListFileName;
            _config = config;
        }

        /// <summary>开始更新：folders 为要更新的子包目录，null 时更新全部</summary>
        public void StartResourceUpdate(string[] folders = null) {
            // Stops any running update so two runs never write the list at once; this also stops
            // pending LoadPrefab coroutines, whose callbacks then never run.
            StopAllCoroutines();
            _folders = folders;
            StartCoroutine(UpdateResourceList());
        }

        /// <summary>继续下载需要更新的资源(如允许移动网络下载以后)</summary>
        public void StartUpdateNeedResourceFile() {
            // Stops any running coroutine before resuming with the queue already built.
            StopAllCoroutines();
            StartCoroutine(UpdateNeedResourceFile());
        }

        /// <summary>剩余时间(秒)，按已下载的速度估算，还没有下载时为 0</summary>
        public int GetRemaintTime() {
            float elapsed = Time.realtimeSinceStartup - _startTime;
            // Returns 0 before any bytes are downloaded or time has passed, so there is no
            // division by zero.
            if (_currentUpdateAllSize <= 0 || elapsed <= 0) {
                return 0;
            }
            // The rate is bytes downloaded per second so far: with 22 MB needed, 2 MB done in 4 s
            // gives 0.5 MB/s, so 20 MB / 0.5 = 40 s.
            return (int)((_needUpdateAllSize - _currentUpdateAllSize) / (_currentUpdateAllSize / elapsed));
        }

        /// <summary>异步加载预制体：依赖的 AssetBundle 先加载(外部或包内有时)，加载完回调；没有 AssetBundle 时从 Resources 加载，都没有时是空白的</summary>
        public void LoadPrefabAsync<T>(string assetBundleName, string prefabName, List<string> dependencies, Callback<Object, object> callback) where T : Component {
            StartCoroutine(LoadPrefab<T>(assetBundleName, prefabName, dependencies, callback));
        }

        private IEnumerator LoadPrefab<T>(string assetBundleName, string prefabName, List<string> dependencies, Callback<Object, object> callback) where T : Component {
            AssetBundle rootBundle = null;
            // Dependencies are loaded in list order, and the prefab's own bundle is found among
            // them by name, so it is used only if assetBundleName is listed.
            for (int i = 0; i < dependencies.Count; i++) {
                // Bundles loaded by earlier calls are reused, not loaded twice.
                int loadedIndex = _loadedBundleNames.IndexOf(dependencies[i]);
                if (loadedIndex >= 0) {
                    if (dependencies[i] == assetBundleName) {
                        rootBundle = _loadedBundles[loadedIndex];
                    }
                    continue;
                }
                // A downloaded external file is preferred, and the StreamingAssets copy is the
                // fallback.
                string path = ResourceManagerImpl.Instance.GetResourceFileName(dependencies[i]);
                if (path == string.Empty) {
                    path = AssetBundleManager.GetStreamingAssetsFullPath(dependencies[i]);
                }
                // A bundle found in neither place is skipped without a message.
                if (path == string.Empty) {
                    continue;
                }
                AssetBundleCreateRequest request = AssetBundle.LoadFromFileAsync(path);
                yield return request;
                // A failed load is not cached, so it is tried again on the next call.
                if (request.assetBundle != null) {
                    _loadedBundles.Add(request.assetBundle);
                    _loadedBundleNames.Add(dependencies[i]);
                    if (dependencies[i] == assetBundleName) {
                        rootBundle = request.assetBundle;
                    }
                }
            }
            // Without a root bundle, the prefab is loaded from Resources by the same name.
            T prefab = rootBundle != null ? rootBundle.LoadAsset<T>(prefabName) : Resources.Load<T>(prefabName);
            GameObject prefabObject = prefab != null ? prefab.gameObject : null;
            if (prefabObject == null) {
                Debug.LogWarningFormat("Failed to load prefab {0}, a blank one stands in!", prefabName);
                // An empty GameObject named after the prefab is passed on, so the callback always
                // gets a non-null object.
                prefabObject = new GameObject(prefabName);
            }
            if (callback != null) {
                // The second callback argument is always null.
                callback(prefabObject, null);
            }
        }

        /// <summary>卸载 LoadPrefabAsync 加载的 AssetBundle</summary>
        public void UnloadAssetBundle() {
            for (int i = 0; i < _loadedBundles.Count; i++) {
                // Unload(false) frees the bundles but leaves already loaded assets alive.
                _loadedBundles[i].Unload(false);
            }
            _loadedBundles.Clear();
            _loadedBundleNames.Clear();
        }

        private void SetState(ResourceUpdateState state) {
            _updateState = state;
            if (OnResourUpdateStateChangedEvent != null) {
                OnResourUpdateStateChangedEvent(state);
            }
        }

        private void Finish(ResourceUpdateResult result) {
            // The result is stored before Finished is announced, so listeners can read
            // UpdateResult.
            _updateResult = result;
            SetState(ResourceUpdateState.Finished);
        }

        // 下载失败时：有 HTTP 状态(服务器回答了)为资源的错误，否则为网络不通
        private static bool IsNetworkError(string error) {
            int status;
            // An error whose first three characters parse as an integer counts as an HTTP status:
            // "404 Not Found" is a resource error, while "Cannot resolve host" is a network error.
            return error.Length < 3 || !int.TryParse(error.Substring(0, 3), out status);
        }

        private string GetResourceUrl() {
            string[] urls = AppConst.ResourceUrl;
            // Only the first configured URL is used; with none configured, the base is empty.
            return urls != null && urls.Length > 0 ? urls[0] : string.Empty;
        }

        private IEnumerator UpdateResourceList() {
            // Counters and queues are reset at the start of every full update.
            _needUpdateList.Clear();
            _fileErrorMsgList.Clear();
            _needUpdateAllSize = 0;
            _currentUpdateAllSize = 0;
            _updateSuccessCount = 0;
            SetState(ResourceUpdateState.ReourceListUpdating);

            WWW www = new WWW(GetResourceUrl() + _resourceListFileName);
            yield return www;
            if (www.error != null) {
                Debug.LogWarningFormat("download resource list {0} failed: {1}", _resourceListFileName, www.error);
                _fileErrorMsgList.Add(_resourceListFileName + " " + www.error);
                // An HTTP error on the list is reported as a failed list, and a network-level
                // error as NetworkNotReachable.
                Finish(IsNetworkError(www.error) ? ResourceUpdateResult.NetworkNotReachable : ResourceUpdateResult.ReourceListVerifyFailed);
                yield break;
            }

            SetState(ResourceUpdateState.ReourceListVerifying);
            List<ResourceInfo> serverList = ParseResourceList(www.text);
            // A single malformed line rejects the whole server list.
            if (serverList == null) {
                Finish(ResourceUpdateResult.ReourceListVerifyFailed);
                yield break;
            }
            // The local list is reloaded from disk on every run.
            LoadLocalList();
            for (int i = 0; i < serverList.Count; i++) {
                ResourceInfo resource = serverList[i];
                // Entries outside the requested packages are skipped; the package comes from the
                // resource name via GetPackageName.
                if (_folders != null && Array.IndexOf(_folders, LhslGameUpdateConfig.GetPackageName(resource.name)) < 0) {
                    continue;
                }
                ResourceInfo local;
                // An entry counts as up to date only if its name is known, the version strings
                // match and the file still exists, so a deleted file is downloaded again.
                if (_localList.TryGetValue(resource.name, out local) && local.version == resource.version && File.Exists(ExternalPath + resource.name)) {
                    continue;
                }
                _needUpdateList.Add(resource);
                _needUpdateAllSize += resource.size;
            }

            // On mobile data, with pending downloads and no permission, the run stops with the
            // queue intact, so StartUpdateNeedResourceFile can resume it once allowed.
            if (_needUpdateList.Count > 0 && Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork && !_config.IsAllowViaWWW) {
                Finish(ResourceUpdateResult.NetworkOnlyReachableViaWWAN);
                yield break;
            }
            // Runs the download phase inside this same coroutine.
            yield return UpdateNeedResourceFile();
        }

        private IEnumerator UpdateNeedResourceFile() {
            // Elapsed time for the remaining-time estimate is counted from here.
            _startTime = Time.realtimeSinceStartup;
            _fileErrorMsgList.Clear();
            SetState(ResourceUpdateState.Updating);
            bool isNetworkError = false;
            List<string> failedPackages = new List<string>();
            List<string> downloadedPackages = new List<string>();
            for (int i = 0; i < _needUpdateList.Count; i++) {
                ResourceInfo resource = _needUpdateList[i];
                ResourceInfo downloaded;
                // Skips entries written in an earlier pass: after a download, _localList holds
                // this very object, so reference equality identifies it.
                if (_localList.TryGetValue(resource.name, out downloaded) && downloaded == resource) {
                    continue;
                }
                string package = LhslGameUpdateConfig.GetPackageName(resource.name);
                WWW www = new WWW(GetResourceUrl() + resource.name);
                yield return www;
                string error = www.error;
                // A response with the wrong byte count counts as failed, for example 1000 bytes
                // when the list says 1024.
                if (error == null && www.bytes.LongLength != resource.size) {
                    error = string.Format("size {0}, not {1}", www.bytes.LongLength, resource.size);
                }
                if (error != null) {
                    // One network-level failure is enough to report the whole run as
                    // NetworkNotReachable.
                    isNetworkError |= IsNetworkError(error);
                    _fileErrorMsgList.Add(resource.name + " " + error);
                    failedPackages.Add(package);
                    // A failure does not stop the loop, so the remaining files are still tried.
                    continue;
                }
                string filePath = ExternalPath + resource.name;
                // Creates any folders implied by the resource name before writing.
                Directory.CreateDirectory(Path.GetDirectoryName(filePath));
                File.WriteAllBytes(filePath, www.bytes);
                _localList[resource.name] = resource;
                // The local list is saved after every file, so progress survives an interruption.
                SaveLocalList();
                downloadedPackages.Add(package);
                _currentUpdateAllSize += resource.size;
                _updateSuccessCount++;
                if (OnResourceUpdateProgressEvent != null) {
                    OnResourceUpdateProgressEvent(_currentUpdateAllSize, _updateSuccessCount);
                }
            }

            // Success is reported per package: any failure in a package suppresses its event, and
            // a package with nothing to update still gets OnSubSuccessEvent(name, false).
            List<string> packages = _folders != null ? new List<string>(_folders) : LhslGameUpdateConfig.AllPackage;
            for (int i = 0; i < packages.Count; i++) {
                if (!failedPackages.Contains(packages[i]) && OnSubSuccessEvent != null) {
                    OnSubSuccessEvent(packages[i], downloadedPackages.Contains(packages[i]));
                }
            }
            // Any recorded error makes the run fail, even if other files succeeded.
            if (_fileErrorMsgList.Count == 0) {
                Finish(ResourceUpdateResult.Success);
            } else {
                Finish(isNetworkError ? ResourceUpdateResult.NetworkNotReachable : ResourceUpdateResult.UpdatingResourceFailed);
            }
        }

        private static List<ResourceInfo> ParseResourceList(string content) {
            List<ResourceInfo> list = new List<ResourceInfo>();
            // Blank lines, including those left by "\r\n" pairs, are dropped before parsing.
            string[] lines = content.Split(new char[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries);
            for (int i = 0; i < lines.Length; i++) {
                string[] fields = lines[i].Split(',');
                long size;
                // Fewer than three fields or a non-numeric size rejects the whole list and returns
                // null; extra fields are ignored.
                if (fields.Length < 3 || !long.TryParse(fields[2], out size)) {
                    Debug.LogWarningFormat("resource list line invalid: {0}", lines[i]);
                    return null;
                }
                // Name and version are trimmed; long.TryParse already accepts whitespace around
                // the size.
                list.Add(new ResourceInfo { name = fields[0].Trim(), version = fields[1].Trim(), size = size });
            }
            return list;
        }

        private void LoadLocalList() {
            _localList.Clear();
            string path = ExternalPath + LOCAL_RESOURCE_LIST;
            // Without a list file nothing counts as local, so every selected resource is queued.
            if (!File.Exists(path)) {
                return;
            }
            List<ResourceInfo> list = ParseResourceList(File.ReadAllText(path));
            // A local list that fails to parse is treated like a missing one.
            if (list == null) {
                return;
            }
            for (int i = 0; i < list.Count; i++) {
                // A later line with the same name overwrites an earlier one.
                _localList[list[i].name] = list[i];
            }
        }

        private void SaveLocalList() {
            StringBuilder sb = new StringBuilder();
            // Rewrites the whole dictionary each time, in the format ParseResourceList reads back.
            foreach (ResourceInfo resource in _localList.Values) {
                sb.AppendFormat("{0},{1},{2}\n", resource.name, resource.version, resource.size);
            }
            Directory.CreateDirectory(ExternalPath);
            File.WriteAllText(ExternalPath + LOCAL_RESOURCE_LIST, sb.ToString());
        }
    }
}
