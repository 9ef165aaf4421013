/*
 * Keeps SoulTrialSetting rows in a serialized list and in an int-keyed dictionary used for lookup.
 * LoadConfig or OnAfterDeserialize must fill the dictionary before GetConfigById is called, and
 * OnBeforeSerialize copies the dictionary back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SoulTrialSettings
{
    private Dictionary<int, SoulTrialSetting> _configs;

    [SerializeField]
    private List<SoulTrialSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SoulTrialSetting>(path, "ConfigId");
    }

    public SoulTrialSetting GetConfigById(int id)
    {
        SoulTrialSetting cfg = null;
        // An unknown id returns null, and the warning below is logged only when Global.DEBUG is
        // set.
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SoulTrialSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SoulTrialSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SoulTrialSetting>();
        _configList.AddRange(_configs.Values);
    }
}
