/*
 * Holds conversation entries keyed by integer id, parsed as JSON from the ConversationConfig text
 * asset. LoadTemplateAsync reads the text and hands parsing to GameInitializer as a task whose id
 * is kept in AsyncTaskId. The callback parses the text and resets that id to 0. LoadTemplate then
 * defers to a pending task, keeps an existing dictionary, or loads synchronously.
 */
using System.Collections.Generic;
using System.Threading;

using Newtonsoft.Json;

public class ConversationConfigs
{
    private Dictionary<int, Conversation> _conversationDict = null;

    private int _asyncTaskId;
    public int AsyncTaskId
    {
        get { return _asyncTaskId; }
        set
        {
            // Writes go through Interlocked because the callback clears the id from whatever
            // thread runs the task, while LoadTemplate reads it elsewhere.
            Interlocked.Exchange(ref _asyncTaskId, value);
        }
    }

    public void LoadTemplateAsync()
    {
        float startTime = UnityEngine.Time.realtimeSinceStartup;
        string text = Singleton<ResourceManager>.Instance.LoadTextAsset("ConversationConfig");
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("Finish load conversation text, elapsed: {0}, start async load!", UnityEngine.Time.realtimeSinceStartup - startTime));
        }


        AsyncTaskId = Singleton<GameInitializer>.Instance.AddAsyncTask(LoadTemplateCallback, text);
    }

    private void LoadTemplateCallback(object threadContext)
    {
        string json = threadContext as string;

        LoadTemplateFromJson(json);

        AsyncTaskId = 0;
    }

    private void LoadTemplateFromJson(string json)
    {
        JsonSerializerSettings settings = new JsonSerializerSettings() { TypeNameHandling = TypeNameHandling.Auto };
        _conversationDict = JsonConvert.DeserializeObject<Dictionary<int, Conversation>>(json,settings);
        // A JSON text of null deserializes to null here. It is replaced by an empty dictionary so
        // lookups miss instead of throwing.
        if (_conversationDict == null)
        {
            if (Global.DEBUG)
                UnityEngine.Debug.LogWarning("Failed to load conversation config!");

            _conversationDict = new Dictionary<int, Conversation>();
        }
    }


    public void LoadTemplate()
    {
        int asyncTaskId = AsyncTaskId;
        // A value of 0 means no task is pending. An id of 0 from AddAsyncTask would therefore make
        // this skip the pending parse.
        if (asyncTaskId != 0)
        {
            Singleton<GameInitializer>.Instance.WaitForAsyncTask(asyncTaskId);
            return;
        }

        if (_conversationDict != null)
            return;

        float startTime = UnityEngine.Time.realtimeSinceStartup;
        string text = Singleton<ResourceManager>.Instance.LoadTextAsset("ConversationConfig");

        LoadTemplateFromJson(text);
        if (Global.LOG)
        {
            UnityEngine.Debug.Log(string.Format("Finish load conversation config, elapsed: {0}", UnityEngine.Time.realtimeSinceStartup - startTime));
        }

    }

    public void UnloadConfig()
    {
        _conversationDict = null;
    }


    public Conversation GetConfigById(int id)
    {
        // This returns null before any load and after UnloadConfig. A missing id also yields null,
        // with the warning logged only under Global.DEBUG.
        if (_conversationDict == null)
            return null;
        Conversation config = null;
        if (!_conversationDict.TryGetValue(id, out config) && Global.DEBUG)
        {
            UnityEngine.Debug.LogWarning(string.Format("Failed to find conversation: {0}.", id));
        }
        return config;
    }
}
