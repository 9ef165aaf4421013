/*
 * Downloads files with Unity's WWW and writes each response body under
 * ResourceManager.PersistentDataPath, at the same relative path as the file name. StartDownload
 * stores a task keyed by that name. Nothing runs when a request completes: the result is checked
 * and written only when a caller polls IsFinishDownload or IsDownloadSuccess.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Security;
using System.Security.Cryptography.X509Certificates;
using System.Text;
using System.Text.RegularExpressions;
using UnityEngine;

/// <summary>
/// 文件下载：从 url + file 下载文件，保存到可写目录(ResourceManager.PersistentDataPath)下同名文件。
/// postContent 不为空时用 POST 提交它。调用方轮询 IsFinishDownload / IsDownloadSuccess。
/// </summary>
public class ResourceDownloadManager : Singleton<ResourceDownloadManager>
{
    private class DownloadTask
    {
        public string file;
        /// <summary>
        /// Expected byte count; 0 or less skips the size check.
        /// </summary>
        public long size;
        public WWW request;
        public bool isFinished;
        public bool isSuccess;
    }

    public Regex httpsReg = new Regex("^https://", RegexOptions.IgnoreCase);

    private Dictionary<string, DownloadTask> _downloadTaskDict = new Dictionary<string, DownloadTask>();

    public static bool CheckValidationResult(object sender, X509Certificate certificate, X509Chain chain, SslPolicyErrors errors)
    {
        return true;
    }

    /// <summary>size 大于 0 时下载的文件大小必须相符</summary>
    public void StartDownload(string file, long size, string url, string postContent)
    {
        // The file name is appended to url directly, so url must already end with any separator it
        // needs.
        string fullUrl = url + file;
        DownloadTask task = new DownloadTask { file = file, size = size };
        if (string.IsNullOrEmpty(postContent))
        {
            task.request = new WWW(fullUrl);
        }
        else
        {
            task.request = new WWW(fullUrl, Encoding.UTF8.GetBytes(postContent));
        }
        // A second download of the same file replaces the earlier task in the dictionary.
        _downloadTaskDict[file] = task;

        if (Global.LOG)
        {
            Debug.Log(string.Format("Start download {0}", fullUrl));
        }
    }

    public bool IsFinishDownload(string file)
    {
        DownloadTask task;
        if (!_downloadTaskDict.TryGetValue(file, out task))
        {
            // An unknown file reads as finished here, while IsDownloadSuccess reports it as
            // failed.
            return true;
        }
        CheckTask(task);
        return task.isFinished;
    }

    public bool IsDownloadSuccess(string file)
    {
        DownloadTask task;
        if (!_downloadTaskDict.TryGetValue(file, out task))
        {
            return false;
        }
        CheckTask(task);
        return task.isSuccess;
    }

    private void CheckTask(DownloadTask task)
    {
        if (task.isFinished || !task.request.isDone)
        {
            return;
        }
        // Marked finished before the checks so each task's result is handled only once; isSuccess
        // stays false on every early return.
        task.isFinished = true;

        if (!string.IsNullOrEmpty(task.request.error))
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to download {0}: {1}", task.file, task.request.error));
            }
            return;
        }

        byte[] bytes = task.request.bytes;
        // E.g. an expected size of 2048 with 2000 bytes received fails without writing anything.
        if (task.size > 0 && bytes.LongLength != task.size)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Failed to download {0}: size {1}, expected {2}", task.file, bytes.LongLength, task.size));
            }
            return;
        }

        string filePath = ResourceManager.PersistentDataPath + task.file;
        string directory = Path.GetDirectoryName(filePath);
        // Missing folders in the file's relative path are created before writing.
        if (!Directory.Exists(directory))
        {
            Directory.CreateDirectory(directory);
        }
        File.WriteAllBytes(filePath, bytes);
        task.isSuccess = true;
    }
}
