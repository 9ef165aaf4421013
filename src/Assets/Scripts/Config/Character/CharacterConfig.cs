/*
 * One row of the character table, keyed by Id in CharacterConfigs, holding numeric ids such as
 * ResourceId, PiecesId and SupportAbilityId, along with counts, timing floats and a flag. Each
 * property wraps a serialized field and has a public setter, so ConfigLoader fills it from the
 * matching column before it would try the field itself, while Unity serialization fills the fields
 * directly.
 */
using System;
using UnityEngine;

[Serializable]
public class CharacterConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _name;
    [SerializeField]
    private int _resourceId;
    /// <summary>
    /// Integer cells pass through double before conversion, so "2.0" reads as 2 and "2.5" as 2,
    /// because Convert rounds half to even.
    /// </summary>
    [SerializeField]
    private int _growthLevel;
    [SerializeField]
    private int _characterType;
    [SerializeField]
    private int _restrain;
    /// <summary>
    /// CharacterConfigs.GetSoulPieceCharacterId searches rows by this value; an empty cell leaves
    /// it at 0.
    /// </summary>
    [SerializeField]
    private int _piecesId;
    [SerializeField]
    private int _piecesCount;
    /// <summary>
    /// Read from one cell with ';' between ids, so "101;102" gives two entries and an empty cell
    /// gives an empty array.
    /// </summary>
    [SerializeField]
    private int[] _soulAbilityId;
    [SerializeField]
    private int _supportAbilityId;
    /// <summary>
    /// Float cells are read in the invariant culture, so "0.5" parses and "0,5" does not; an empty
    /// cell gives 0.
    /// </summary>
    [SerializeField]
    private float _spRecoverInterval;
    [SerializeField]
    private float _floatingValue;
    [SerializeField]
    private int _tough;
    /// <summary>
    /// ConfigLoader sets this to true only for "1" or "true" in any letter case; "0", "yes" and an
    /// empty cell all give false.
    /// </summary>
    [SerializeField]
    private bool _isHide1;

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

    public int Name
    {
        get
        {
            return _name;
        }
        set
        {
            _name = value;
        }
    }

    public int ResourceId
    {
        get
        {
            return _resourceId;
        }
        set
        {
            _resourceId = value;
        }
    }

    public int GrowthLevel
    {
        get
        {
            return _growthLevel;
        }
        set
        {
            _growthLevel = value;
        }
    }

    public int CharacterType
    {
        get
        {
            return _characterType;
        }
        set
        {
            _characterType = value;
        }
    }

    public int Restrain
    {
        get
        {
            return _restrain;
        }
        set
        {
            _restrain = value;
        }
    }

    public int PiecesId
    {
        get
        {
            return _piecesId;
        }
        set
        {
            _piecesId = value;
        }
    }

    public int PiecesCount
    {
        get
        {
            return _piecesCount;
        }
        set
        {
            _piecesCount = value;
        }
    }

    public int[] SoulAbilityId
    {
        get
        {
            return _soulAbilityId;
        }
        set
        {
            _soulAbilityId = value;
        }
    }

    public int SupportAbilityId
    {
        get
        {
            return _supportAbilityId;
        }
        set
        {
            _supportAbilityId = value;
        }
    }

    public float SpRecoverInterval
    {
        get
        {
            return _spRecoverInterval;
        }
        set
        {
            _spRecoverInterval = value;
        }
    }

    public float FloatingValue
    {
        get
        {
            return _floatingValue;
        }
        set
        {
            _floatingValue = value;
        }
    }

    public int Tough
    {
        get
        {
            return _tough;
        }
        set
        {
            _tough = value;
        }
    }

    public bool IsHide1
    {
        get
        {
            return _isHide1;
        }
        set
        {
            _isHide1 = value;
        }
    }
}
