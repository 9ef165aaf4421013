/*
 * Holds one resonance group row: an id, two description values, a group buff value and an array of
 * ResonanceGroupLevel entries. ParseResonanceGroupLevel fills that array from a text cell through
 * ConfigLoader.ParseArrayOfStruct.
 */
using UnityEngine;

[System.Serializable]
public class SoulResonanceGroupConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _desc;

    [SerializeField]
    private int _initializeDesc;

    [SerializeField]
    private int _resonanceGroupBuff;

    [SerializeField]
    private ResonanceGroupLevel[] _resonanceGroupLevel;

    public int Id
    {
        get
        {
            return _id;
        }
        set
        {
            _id = value;
        }
    }

    public int Desc
    {
        get
        {
            return _desc;
        }
        set
        {
            _desc = value;
        }
    }

    public int InitializeDesc
    {
        get
        {
            return _initializeDesc;
        }
        set
        {
            _initializeDesc = value;
        }
    }

    public int ResonanceGroupBuff
    {
        get
        {
            return _resonanceGroupBuff;
        }
        set
        {
            _resonanceGroupBuff = value;
        }
    }

    /// <summary>
    /// The property has the same name as its element type, which C# allows. The getter returns the
    /// stored array itself, so edits by callers change this config.
    /// </summary>
    public ResonanceGroupLevel[] ResonanceGroupLevel
    {
        get
        {
            return _resonanceGroupLevel;
        }
        set
        {
            _resonanceGroupLevel = value;
        }
    }

    /// <summary>
    /// Replaces the whole array on each call.
    /// </summary>
    public void ParseResonanceGroupLevel(string text)
    {
        _resonanceGroupLevel = ConfigLoader.ParseArrayOfStruct<ResonanceGroupLevel>(text);
    }
}
