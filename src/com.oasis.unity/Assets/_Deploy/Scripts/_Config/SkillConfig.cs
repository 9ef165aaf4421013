/*
 * Holds one skill row: ids, slot, stage, cooldown, cost, a preview flag and an array of SkillSign
 * values. Name and Desc are stored as ints rather than text. ParseSkillSign builds the array from
 * a text cell through ConfigLoader.ParseArrayOfStruct, and every other field is set through its
 * property or by Unity's serializer.
 */
using UnityEngine;

[System.Serializable]
public class SkillConfig
{
    /// <summary>
    /// Unity serializes these private fields by name, so renaming one loses data already saved
    /// under the old name.
    /// </summary>
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _skillId;

    [SerializeField]
    private int _name;

    [SerializeField]
    private int _desc;

    [SerializeField]
    private int _slot;

    [SerializeField]
    private int _stage;

    [SerializeField]
    private int _cd;

    [SerializeField]
    private int _cost;

    /// <summary>
    /// Stored as an int, not a bool, and the property passes the number through unchanged.
    /// </summary>
    [SerializeField]
    private int _canPreview;

    [SerializeField]
    private SkillSign[] _skillSign;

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

    public int SkillId
    {
        get
        {
            return _skillId;
        }
        set
        {
            _skillId = value;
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

    public int Slot
    {
        get
        {
            return _slot;
        }
        set
        {
            _slot = value;
        }
    }

    public int Stage
    {
        get
        {
            return _stage;
        }
        set
        {
            _stage = value;
        }
    }

    public int Cd
    {
        get
        {
            return _cd;
        }
        set
        {
            _cd = value;
        }
    }

    public int Cost
    {
        get
        {
            return _cost;
        }
        set
        {
            _cost = value;
        }
    }

    public int CanPreview
    {
        get
        {
            return _canPreview;
        }
        set
        {
            _canPreview = value;
        }
    }

    /// <summary>
    /// The property has the same name as the SkillSign type. Where C# expects a type, such as the
    /// generic argument in ParseSkillSign, the name resolves to the type. The getter hands out the
    /// stored array itself, so edits by callers change this config.
    /// </summary>
    public SkillSign[] SkillSign
    {
        get
        {
            return _skillSign;
        }
        set
        {
            _skillSign = value;
        }
    }

    public void ParseSkillSign(string text)
    {
        _skillSign = ConfigLoader.ParseArrayOfStruct<SkillSign>(text);
    }
}
