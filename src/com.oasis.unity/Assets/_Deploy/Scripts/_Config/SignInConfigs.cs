/*
 * Indexes SignInConfig rows by Id, built by LoadConfig from the "Id" column or by
 * OnAfterDeserialize from the serialized list, and mirrored back into a new list by
 * OnBeforeSerialize. Lookups need one of the two building steps first, since the dictionary is
 * null until then.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SignInConfigs
{
    private Dictionary<int, SignInConfig> _configs;

    [SerializeField]
    private List<SignInConfig> _configList;

    public SignInConfigs()
    {
    }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SignInConfig>(path, "Id");
    }

    public SignInConfig GetConfigById(int id)
    {
        SignInConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG)
        {
            if (cfg == null)
            {
                Debug.LogWarning("Failed to find SignInConfig config for: " + id);
            }
        }

        return cfg;
    }

    public SignInConfig FindConfigById(int id)
    {
        SignInConfig cfg = null;
        _configs.TryGetValue(id, out cfg);
        return cfg;
    }

    public Dictionary<int, SignInConfig> Configs { get { return _configs; } }


    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SignInConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws on a repeated Id, so the list cannot carry two rows for the same Id.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SignInConfig>();
        _configList.AddRange(_configs.Values);
    }
}
