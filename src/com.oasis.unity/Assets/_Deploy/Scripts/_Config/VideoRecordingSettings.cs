/*
 * Indexes VideoRecordingSetting rows by ConfigId. LoadConfig fills the dictionary from a file
 * through ConfigLoader, and GetConfigById reads it. The two hooks rebuild the dictionary from the
 * serialized list, or the list from the dictionary.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class VideoRecordingSettings
{
    private Dictionary<int, VideoRecordingSetting> _configs;

    [SerializeField]
    private List<VideoRecordingSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, VideoRecordingSetting>(path, "ConfigId");
    }

    public VideoRecordingSetting GetConfigById(int id)
    {
        VideoRecordingSetting cfg = null;
        // An unknown id returns null and logs a warning only when Global.DEBUG is set. Calling
        // this before either loading step throws on the null dictionary.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find VideoRecordingSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, VideoRecordingSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<VideoRecordingSetting>();
        _configList.AddRange(_configs.Values);
    }
}
