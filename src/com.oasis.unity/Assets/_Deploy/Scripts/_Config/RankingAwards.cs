/*
 * Keeps ranking award rows in two forms: a Dictionary keyed by Id for lookup and a List that Unity
 * can serialize. LoadConfig or OnAfterDeserialize must fill the dictionary before GetConfigById
 * runs, and GetConfigById returns null on a miss. OnBeforeSerialize copies the dictionary back
 * into the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class RankingAwards
{
    private Dictionary<int, RankingAward> _configs;

    [SerializeField]
    private List<RankingAward> _configList;

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, RankingAward>(path, "Id");
    }

    public RankingAward GetConfigById(int id)
    {
        RankingAward cfg = null;
        _configs.TryGetValue(id, out cfg);

        if (Global.DEBUG && cfg == null)
        {
            Debug.LogWarning("Failed to find RankingAward config for: " + id);
        }

        return cfg;
    }

    /// <summary>
    /// Returns the serialized list itself, not a copy. LoadConfig never touches this list, so it
    /// matches the dictionary only after OnBeforeSerialize has run.
    /// </summary>
    public List<RankingAward> ConfigList { get { return _configList; } }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, RankingAward>();

        for (int i = 0; i < _configList.Count; i++)
        {
            // Add throws ArgumentException on a duplicate Id, so every row in the list must have a
            // different id.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<RankingAward>();
        _configList.AddRange(_configs.Values);
    }
}
