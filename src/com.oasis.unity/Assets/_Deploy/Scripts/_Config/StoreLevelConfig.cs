/*
 * A serializable store level row. It holds an Id key, a CharacterLevel, three more integers
 * (LevelDesc, UpgradeDesc, HeadFrame) and a NewCommodityID array filled by ParseNewCommodityID.
 */
using UnityEngine;

[System.Serializable]
public class StoreLevelConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _characterLevel;

    [SerializeField]
    private int _levelDesc;

    [SerializeField]
    private int _upgradeDesc;

    [SerializeField]
    private int _headFrame;

    /// <summary>
    /// This integer array is serialized like the scalar fields. It keeps its deserialized contents
    /// until ParseNewCommodityID or the setter replaces it.
    /// </summary>
    [SerializeField]
    private int[] _newCommodityID;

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

    public int CharacterLevel
    {
        get
        {
            return _characterLevel;
        }
        set
        {
            _characterLevel = value;
        }
    }

    public int LevelDesc
    {
        get
        {
            return _levelDesc;
        }
        set
        {
            _levelDesc = value;
        }
    }

    public int UpgradeDesc
    {
        get
        {
            return _upgradeDesc;
        }
        set
        {
            _upgradeDesc = value;
        }
    }

    public int HeadFrame
    {
        get
        {
            return _headFrame;
        }
        set
        {
            _headFrame = value;
        }
    }

    /// <summary>
    /// Returns the array itself, so changes made by callers also change this row.
    /// </summary>
    public int[] NewCommodityID
    {
        get
        {
            return _newCommodityID;
        }
        set
        {
            _newCommodityID = value;
        }
    }

    public void ParseNewCommodityID(string text)
    {
        // Splits ';'-separated text through ConfigLoader.Split and swaps in the resulting array,
        // dropping any previous values.
        _newCommodityID = ConfigLoader.Split(text, ';');
    }
}
