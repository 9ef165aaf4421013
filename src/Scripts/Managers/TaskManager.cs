/*
 * Loads the guide task templates either through GameInitializer's async queue or synchronously in
 * LoadTemplate, and reads the locally cached list of finished task ids on first use. AsyncTaskId
 * is nonzero only while a queued load is pending, which lets LoadTemplate wait for it instead of
 * parsing the text a second time. After any load, missing or unparsable text leaves an empty
 * dictionary rather than null.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

/// <summary>
/// 引导任务：任务模板(GuideConfig，按任务 id)和本机记下的已完成任务(Cache/TaskFinishInfo)。
/// 模板和 BuffManager 一样可在 GameInitializer 的异步任务里解析；任务的类还没有，模板先保留为 JSON 对象。
/// </summary>
public class TaskManager : Singleton<TaskManager>
{
    private Dictionary<int, JObject> _taskTemplateDict;
    private List<int> _finishedTaskList;
    private int _asyncTaskId;

    private int AsyncTaskId
    {
        get { return _asyncTaskId; }
        // Written through Interlocked.Exchange because the async callback clears it while
        // LoadTemplate reads it from the calling thread.
        set { Interlocked.Exchange(ref _asyncTaskId, value); }
    }

    public void LoadTemplateAsync()
    {
        string taskText = Singleton<ResourceManager>.Instance.LoadTextAsset(Global.TASK_TEMPLATE);
        AsyncTaskId = Singleton<GameInitializer>.Instance.AddAsyncTask(LoadTemplateCallback, taskText);
    }

    private void LoadTemplateCallback(object threadContext)
    {
        LoadTemplateFromJson(threadContext as string);

        // Cleared only after parsing, so a LoadTemplate that still sees a nonzero id waits until
        // the dictionary is filled.
        AsyncTaskId = 0;
    }

    private void LoadTemplateFromJson(string json)
    {
        // Empty text skips deserializing. JSON that yields null falls through to the same
        // empty-dictionary fallback.
        _taskTemplateDict = string.IsNullOrEmpty(json) ? null : JsonConvert.DeserializeObject<Dictionary<int, JObject>>(json);
        if (_taskTemplateDict == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("Failed to load task template!");
            }
            _taskTemplateDict = new Dictionary<int, JObject>();
        }
    }

    public void LoadTemplate()
    {
        // Order matters: a pending async load is waited for first, then an existing dictionary
        // ends the call. Only otherwise is the asset loaded and parsed on this thread.
        int prepareAsyncTask = AsyncTaskId;
        if (prepareAsyncTask != 0)
        {
            Singleton<GameInitializer>.Instance.WaitForAsyncTask(prepareAsyncTask);
            return;
        }

        if (_taskTemplateDict != null)
        {
            return;
        }

        LoadTemplateFromJson(Singleton<ResourceManager>.Instance.LoadTextAsset(Global.TASK_TEMPLATE));
    }

    public bool IsTaskFinished(int taskId)
    {
        if (_finishedTaskList == null)
        {
            // The cache file is read once, on the first query. Later changes to the file are not
            // seen.
            string cache = ResourceManager.LoadTextFile(Global.TASK_FINISH_INFO, ".txt", true);
            _finishedTaskList = string.IsNullOrEmpty(cache) ? null : JsonConvert.DeserializeObject<List<int>>(cache);
            if (_finishedTaskList == null)
            {
                _finishedTaskList = new List<int>();
            }
        }

        return _finishedTaskList.Contains(taskId);
    }
}
