/*
 * Indexes SkeletonRighteousnessConfig rows by Id. LoadConfig fills the dictionary, or
 * OnAfterDeserialize rebuilds it from the serialized list, and OnBeforeSerialize writes it back to
 * the list. GetConfigById needs one of the first two to have run.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class SkeletonRighteousnessConfigs
{
    private Dictionary<int, SkeletonRighteousnessConfig> _configs;

    [SerializeField]
    private List<SkeletonRighteousnessConfig> _configList;

    /// <summary>
    /// The key is named by the string "Id", so the compiler does not catch a rename of that
    /// property.
    /// </summary>
    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, SkeletonRighteousnessConfig>(path, "Id");
    }

    public SkeletonRighteousnessConfig GetConfigById(int id)
    {
        SkeletonRighteousnessConfig cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find SkeletonRighteousnessConfig config for: " + id);
        }

        return cfg;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, SkeletonRighteousnessConfig>();

        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<SkeletonRighteousnessConfig>();
        _configList.AddRange(_configs.Values);
    }
}
