/*
 * Indexes rank-up rows by their composite Id, so a stage is found with
 * GetConfigById(CharacterRankupConfig.GetConfigId(character, stage)). Rows come from LoadConfig
 * through ConfigLoader or from the serialized list via OnAfterDeserialize.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterRankupConfigs
{
    private Dictionary<int, CharacterRankupConfig> _configs;

    [SerializeField]
    private List<CharacterRankupConfig> _configList;

    public List<CharacterRankupConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CharacterRankupConfig>(path, "Id");
    }

    public CharacterRankupConfig GetConfigById(int id)
    {
        CharacterRankupConfig config;
        _configs.TryGetValue(id, out config);

        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CharacterRankupConfig config for: " + id);
        }
        return config;
    }

    /// <summary>
    /// Same lookup as GetConfigById without the debug warning; a miss simply returns null.
    /// </summary>
    public CharacterRankupConfig FindConfigById(int id)
    {
        CharacterRankupConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CharacterRankupConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CharacterRankupConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            // The list must hold each Id only once, because Dictionary.Add throws on a repeat.
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        // Rebuilds the list from the dictionary's values, so the list order follows dictionary
        // enumeration, not the original table.
        _configList = new List<CharacterRankupConfig>();
        _configList.AddRange(_configs.Values);
    }
}
