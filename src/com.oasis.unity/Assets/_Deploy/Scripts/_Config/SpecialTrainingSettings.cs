/*
 * Gives id lookup for SpecialTrainingSetting rows. The dictionary comes from LoadConfig or is
 * rebuilt from the serialized list, and OnBeforeSerialize refreshes the list from it.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpecialTrainingSettings
{
    /// <summary>
    /// This stays null until LoadConfig or OnAfterDeserialize runs, so GetConfigById throws if it
    /// is called first.
    /// </summary>
    private Dictionary<int, SpecialTrainingSetting> _configs;

    [SerializeField]
    private List<SpecialTrainingSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SpecialTrainingSetting>(path, "ConfigId");
    }

    public SpecialTrainingSetting GetConfigById(int id)
    {
        SpecialTrainingSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SpecialTrainingSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        // It starts from an empty dictionary, which discards anything LoadConfig had loaded.
        _configs = new Dictionary<int, SpecialTrainingSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SpecialTrainingSetting>();
        _configList.AddRange(_configs.Values);
    }
}
