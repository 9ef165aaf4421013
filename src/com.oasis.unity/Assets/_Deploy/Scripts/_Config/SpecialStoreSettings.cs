/*
 * Indexes SpecialStoreSetting rows by ConfigId. LoadConfig builds the index from a file and
 * OnAfterDeserialize builds it from the serialized list, while OnBeforeSerialize writes the
 * dictionary's values back to that list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SpecialStoreSettings
{
    private Dictionary<int, SpecialStoreSetting> _configs;

    [SerializeField]
    private List<SpecialStoreSetting> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SpecialStoreSetting>(path, "ConfigId");
    }

    public SpecialStoreSetting GetConfigById(int id)
    {
        SpecialStoreSetting cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SpecialStoreSetting config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SpecialStoreSetting>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Dictionary.Add throws on a repeated ConfigId, so each id in the list must be unique.
            _configs.Add(_configList[i].ConfigId, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // A new list is built on each call, so rows no longer in the dictionary do not remain in
        // it.
        _configList = new List<SpecialStoreSetting>();
        _configList.AddRange(_configs.Values);
    }
}
