/*
 * Indexes CharacterConfig rows by Id, filled by LoadConfig through ConfigLoader or by
 * OnAfterDeserialize from the serialized list. It also provides a reverse lookup from a soul piece
 * item to its character.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class CharacterConfigs
{
    private Dictionary<int, CharacterConfig> _configs;

    [SerializeField]
    private List<CharacterConfig> _configList;

    public List<CharacterConfig> ConfigList { get { return _configList; } }

    public void LoadConfig(string path)
    {
        _configs = ConfigLoader.Load<int, CharacterConfig>(path, "Id");
    }

    public CharacterConfig GetConfigById(int id)
    {
        CharacterConfig config;
        _configs.TryGetValue(id, out config);

        // An unknown id returns null; the warning is only logged when Global.DEBUG is on.
        if (Global.DEBUG && config == null)
        {
            Debug.LogWarning("Failed to find CharacterConfig config for: " + id);
        }
        return config;
    }

    public CharacterConfig FindConfigById(int id)
    {
        CharacterConfig config;
        _configs.TryGetValue(id, out config);
        return config;
    }

    public Dictionary<int, CharacterConfig> Configs
    {
        get
        {
            return _configs;
        }
    }

    /// <summary>The character whose soul pieces are the given item, 0 when none.</summary>
    public int GetSoulPieceCharacterId(int itemId)
    {
        // Scans every row in dictionary order and returns the first whose PiecesId matches. An
        // itemId of 0 matches any row with an empty pieces cell, and a character with Id 0 cannot
        // be told apart from no match.
        foreach (CharacterConfig config in _configs.Values)
        {
            if (config.PiecesId == itemId)
            {
                return config.Id;
            }
        }
        return 0;
    }

    public void OnAfterDeserialize()
    {
        _configs = new Dictionary<int, CharacterConfig>();
        for (int i = 0; i < _configList.Count; i++)
        {
            _configs.Add(_configList[i].Id, _configList[i]);
        }
    }

    public void OnBeforeSerialize()
    {
        _configList = new List<CharacterConfig>();
        _configList.AddRange(_configs.Values);
    }
}
