/*
 * Declares the contracts and result codes of the game update process. It covers resource records,
 * a download manager, a resource manager for bundled and external files, and enums for update
 * state, result and verification failure. The interfaces carry no implementation. Most
 * resource-manager members take a directory together with a file name or an IResource, and
 * CopyAssetsResourceToExternal receives a caller-owned queue of CopyAssetResource entries.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GameUpdate {
    /// <summary>
    /// Pairs a source path and a destination path with the IResource they describe. Because it is a
    /// struct, each queued entry holds its own copy of the two string references and the resource
    /// reference.
    /// </summary>
    public struct CopyAssetResource {
        public string destFilePath;
        public string srcFilePath;
        public IResource resource;
    }

    public enum DownLoadType {
        NewFile,
        CacheResumeFile,
    }

    public enum DownloadState {
        None,
        Init,
        Loading,
        Finished,
    }

    public enum GameUpdateResult {
        Success,
        InitFailed,
        VerifyFailed,
        NeedFullUpdate,
        NetworkNotReachable,
        NoFreeSpace,
        NetworkOnlyReachableViaWWAN,
        UpdatingFailed,
        ReleaseAssetsFailed,
    }

    public enum GameUpdateState {
        UpdateInit,
        Verifying,
        ReleaseAssets,
        CheckAppSize,
        Updating,
        Finished,
    }

    /// <summary>
    /// Extends IComparable&lt;IResource&gt;, so a List&lt;IResource&gt; can be ordered with
    /// List.Sort through CompareTo; each implementation decides what that order is.
    /// </summary>
    public interface IResource : IComparable<IResource> {
        string ResourceName { get; }
        string ResourceFileName { get; }
        string Version { get; }
        long Size { get; }
        string CRC { get; }
    }

    public interface IResourceDownloadManager {
        bool AllowDownloadFromWWAN { get; set; }
        NetworkReachability GetCurReachabilityStatus();
        /// <summary>
        /// This overload omits size and crc, which the next one adds. In both, finishAction is
        /// optional and defaults to null.
        /// </summary>
        void StartDownload(string file, string url, string saveDirectory, Callback<bool, string> finishAction = null, string postContent = "");
        void StartDownload(string file, string url, string saveDirectory, long size, string crc, Callback<bool, string> finishAction = null, string postContent = "");
        /// <summary>
        /// Listeners are passed as a pair of callbacks, one for finishing and one for ticking;
        /// removal takes the same two callbacks.
        /// </summary>
        void AddAllResourceProgressListen(Callback<string, long, bool, string> finishAction, Callback<int, long> tickAction);
        void RemoveAllResourceProgressListen(Callback<string, long, bool, string> finishAction, Callback<int, long> tickAction);
    }

    public interface IResourceManager {
        void AddExternalResourceFileName(string directory, string resourceName, string resourceFileName, IResource resource);
        void AddAssetsResourceFileName(string directory, string resourceName, string resourceFileName, IResource resource);
        void InitAssetsFileList(string directory, string fileName);
        bool InitExternalFileList(string directory);
        string GetResourceFileName(string resourceName);
        IResource GetAssetsResource(string directory, IResource resource);
        void CopyAssetsResourceToExternal(string assetsDirectory, IResource assetsResource, string externalDirectory, IResource externalResource, Queue<CopyAssetResource> copyQueue);
        bool IsExistExternalFile(string directory, string fileName);
        void DeleteExternalFile(string directory, string fileName);
        List<IResource> GetExternalServerResourceList(string directory, string fileName);
        List<string> GetExternalExistResourceFileList(string directory);
        /// <summary>
        /// The ref arguments here and in CheckExternalCacheFileValid must be assigned before the
        /// call, as C# requires for ref. Implementations may overwrite them to hand back a second
        /// result beside the bool.
        /// </summary>
        bool CheckExternalCacheFile(string fileName, ref string resourceFileName);
        bool CheckExternalCacheFileValid(string directory, string cacheFileName, IResource resource, ref bool isDeletedCacheFile);
        long GetExternalFileSize(string directory, string fileName);
        int GetExternalFreeSize();
    }

    public enum ResourceUpdateResult {
        Success,
        NetworkNotReachable,
        ReourceListVerifyFailed,
        NoFreeSpace,
        NetworkOnlyReachableViaWWAN,
        UpdatingResourceFailed,
        /// <summary>
        /// OK repeats Success (0) and is declared last, so it shifts no other value.
        /// </summary>
        OK = Success,
    }

    public enum ResourceUpdateState {
        UpdateInit,
        ReourceListUpdating,
        ReourceListVerifying,
        Updating,
        Finished,
    }

    public enum VerifyFailedType {
        None,
        DownloadServerGameVerionErrorOrEmptyContent,
        DownloadServerGameVerionError,
        DownloadServerGameVerionEmptyContent,
        DownloadServerGameVerionCodeInvalid,
    }
}
