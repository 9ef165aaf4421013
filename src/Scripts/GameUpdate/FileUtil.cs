/*
 * Defines where downloaded resources live and tests whether a path is inside that folder.
 * Backslashes become '/' before a prefix check. With persistentDataPath "/data", any path starting
 * "/data/External/" is external; null or empty is not.
 */
using UnityEngine;

namespace GameUpdate {
    /// <summary>
    /// 更新资源的目录：下载的资源放在可写目录（PersistentDataPath）下的 externalDirectory 中，
    /// 资源文件名在这个目录下时为外部（已更新的）资源，否则为包内资源。
    /// </summary>
    public static class FileUtil {
        /// <summary>
        /// 外部资源目录，相对 PersistentDataPath，以 "/" 结尾
        /// </summary>
        public static string externalDirectory = "External/";

        /// <summary>
        /// 可写目录，以 "/" 结尾
        /// </summary>
        public static string PersistentDataPath {
            get { return Application.persistentDataPath + "/"; }
        }

        public static bool IsExternalPath(string path) {
            if (string.IsNullOrEmpty(path)) {
                return false;
            }
            return path.Replace('\\', '/').StartsWith(PersistentDataPath + externalDirectory);
        }
    }
}
