/*
 * Runs the update at launch. UpdateGame posts the config's game, channel, country, device and app
 * details to the version URL and parses a JSON reply whose data field is itself a JSON string. On
 * any failure it falls back to the cached version. The resulting version is written back to the
 * cache, and its resource list file name is passed to ResourceUpdateManager, which does the
 * downloading. Init must run before StartGameUpdate because UpdateGame reads _config.
 */
using System.Collections;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using UnityEngine;

namespace GameUpdate {
    /// <summary>
    /// 启动时的游戏更新：从获取版本接口(AppConst.GameVersionUrl)取服务器的游戏版本(缓存到 AppConst.ServerGameVersionCache)，
    /// 再由 ResourceUpdateManager 按版本的资源列表更新给出的子包。取不到版本时用缓存的版本，没有缓存时不更新。
    /// </summary>
    public class GameUpdateManager : Singleton<GameUpdateManager> {
        private LhslGameUpdateConfig _config;
        private string _serverGameResourceFile = string.Empty;

        /// <summary>服务器游戏版本的资源列表文件名</summary>
        public string ServerGameResourceFile { get { return _serverGameResourceFile; } }

        public void Init(LhslGameUpdateConfig config) {
            _config = config;
        }

        /// <summary>开始更新：folders 为启动时必须更新的子包目录</summary>
        public void StartGameUpdate(string[] folders) {
            StartCoroutine(UpdateGame(folders));
        }

        private IEnumerator UpdateGame(string[] folders) {
            WWWForm form = new WWWForm();
            form.AddField("gameAlias", _config.GameAlias);
            form.AddField("channelKey", _config.Channel);
            form.AddField("country", _config.Country);
            form.AddField("deviceId", _config.DeviceId);
            form.AddField("appVersion", _config.LocalAppVersion);
            WWW www = new WWW(AppConst.GameVersionUrl, form);
            yield return www;

            // Starts from the cached value, so a network error keeps the last known version.
            GameVersion version = AppConst.ServerGameVersionCache;
            if (www.error != null) {
                Debug.LogWarningFormat("download game version {0} failed: {1}", AppConst.GameVersionUrl, www.error);
            } else {
                try {
                    JObject data = JObject.Parse(www.text);
                    int code = (int)data["code"];
                    // Any non-zero code leaves version at the cached value.
                    if (code == 0) {
                        // Backslashes are removed from the embedded JSON string before it is
                        // deserialized.
                        version = JsonConvert.DeserializeObject<GameVersion>(((string)data["data"]).Replace("\\", string.Empty));
                    } else {
                        Debug.LogWarning("download game version server error: " + code);
                    }
                } catch (System.Exception e) {
                    version = AppConst.ServerGameVersionCache;
                    Debug.LogWarning("parse game version failed: " + e.Message);
                }
            }
            // When neither the server nor the cache has a version, the resource update is skipped
            // and ResourceUpdateManager is never started.
            if (version == null) {
                Debug.LogWarning("no game version, the game isn't updated");
                yield break;
            }
            AppConst.ServerGameVersionCache = version;
            // The file name is kept so other code can read it through ServerGameResourceFile.
            _serverGameResourceFile = version.GetResourceListFileName();

            ResourceUpdateManager.Instance.Init(_serverGameResourceFile, _config);
            ResourceUpdateManager.Instance.StartResourceUpdate(folders);
        }

        /// <summary>更新了程序集：重启游戏加载新的</summary>
        public void ResetartGame() {
            RestartUtil.Restart();
        }

        /// <summary>没有加载器记下的程序集(.cfg.ld)：运行的就是包内的程序集，直接开始游戏</summary>
        public void OnCfgLDNotFund() {
            GameSubPackManager.StartGame();
        }
    }
}
