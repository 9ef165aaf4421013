/*
 * Serves text by numeric id from a static instance. When Unity deserializes the asset,
 * OnAfterDeserialize copies the list into the dictionary and makes that asset the shared one, so
 * the last asset deserialized wins. GetLanStr then reads from it.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 多语言文本表：id -> 文本。ConfigManager.Preload 时加载(GlobalStringObj)，之后 LanUtil.GetLanStr(id) 取文本。
/// </summary>
public class LanUtil : ScriptableObject, ISerializationCallbackReceiver
{
    [Serializable]
    public class LanString
    {
        public int id;
        public string text;
    }

    [SerializeField]
    private List<LanString> _stringList = new List<LanString>();

    private Dictionary<int, string> _stringDict = new Dictionary<int, string>();

    private static LanUtil _instance;
    /// <summary>
    /// Static and never cleared, so each missing id is warned about at most once per run.
    /// </summary>
    private static HashSet<int> _missingIdSet = new HashSet<int>();

    /// <summary>取 id 对应的文本，没有时返回空串</summary>
    public static string GetLanStr(int id)
    {
        string text;
        if (_instance != null && _instance._stringDict.TryGetValue(id, out text))
        {
            return text;
        }

        if (Global.DEBUG && _missingIdSet.Add(id))
        {
            Debug.LogWarning(string.Format("Failed to find language string: {0}", id));
        }
        return string.Empty;
    }

    public void OnBeforeSerialize()
    {
    }

    public void OnAfterDeserialize()
    {
        _stringDict.Clear();
        for (int i = 0; i < _stringList.Count; ++i)
        {
            LanString lanString = _stringList[i];
            // Uses indexer assignment rather than Add, so a repeated id keeps the last text
            // instead of throwing.
            _stringDict[lanString.id] = lanString.text;
        }
        _instance = this;
    }
}
