/*
 * Keeps SignInSetting rows in a Dictionary keyed by ConfigId for lookup and in a List for Unity
 * serialization. LoadConfig or OnAfterDeserialize must run before GetConfigById, and
 * OnBeforeSerialize copies the dictionary back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SignInSettings
{
    private Dictionary<int, SignInSetting> _configs;

    [SerializeField]
    private List<SignInSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SignInSetting>(path, "ConfigId");
    }

    public SignInSetting GetConfigById(int id)
    {
        SignInSetting cfg = null;
        // On a miss TryGetValue leaves cfg null, so the caller gets null. The warning is logged
        // only when Global.DEBUG is set.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SignInSetting config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// The class declares no callback interface, so this method and OnBeforeSerialize run only when
    /// something calls them.
    /// </summary>
    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SignInSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SignInSetting>();
        _configList.AddRange(_configs.Values);
    }
}
