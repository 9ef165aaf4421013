/*
 * Holds one monster row: an integer id, name and resource id, combat values such as _hp, _atk and
 * _def, recovery settings, an active skill id list and passive skill entries. Each field is
 * private with SerializeField, and a matching public property reads and writes it. The two array
 * fields can be filled from text by the Parse methods, which leave splitting and parsing to
 * ConfigLoader.
 */
using UnityEngine;

[System.Serializable]
public class MonsterConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _name;

    /// <summary>
    /// PortraitController.SetPortraitByCharacterId reads this when an id is not found among
    /// characters, then looks it up in the character resource table.
    /// </summary>
    [SerializeField]
    private int _resourceId;

    [SerializeField]
    private int _hp;

    [SerializeField]
    private int _atk;

    [SerializeField]
    private int _def;

    [SerializeField]
    private int _sta;

    [SerializeField]
    private int _mp;

    [SerializeField]
    private int _crit;

    [SerializeField]
    private int _tough;

    [SerializeField]
    private int _floatingValue;

    [SerializeField]
    private int _mpRecoverSpeed;

    [SerializeField]
    private int _hurtMpRecover;

    [SerializeField]
    private int _spRecoverSpeedPct;

    [SerializeField]
    private int _spRecoverInterval;

    [SerializeField]
    private int _dashSpCostPct;

    /// <summary>
    /// Filled by ParseSkillList from ';'-separated text.
    /// </summary>
    [SerializeField]
    private int[] _skillList;

    /// <summary>
    /// Filled by ParsePassiveSkillList through ConfigLoader.ParseArrayOfStruct.
    /// </summary>
    [SerializeField]
    private PassiveSkillConfig[] _passiveSkillList;

    /// <summary>
    /// MonsterConfigs uses this value as the dictionary key, both in LoadConfig and in
    /// OnAfterDeserialize.
    /// </summary>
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

    public int Hp
    {
        get
        {
            return _hp;
        }
        set
        {
            _hp = value;
        }
    }

    public int Atk
    {
        get
        {
            return _atk;
        }
        set
        {
            _atk = value;
        }
    }

    public int Def
    {
        get
        {
            return _def;
        }
        set
        {
            _def = value;
        }
    }

    public int Sta
    {
        get
        {
            return _sta;
        }
        set
        {
            _sta = value;
        }
    }

    public int Mp
    {
        get
        {
            return _mp;
        }
        set
        {
            _mp = value;
        }
    }

    public int Crit
    {
        get
        {
            return _crit;
        }
        set
        {
            _crit = value;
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

    public int FloatingValue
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

    public int MpRecoverSpeed
    {
        get
        {
            return _mpRecoverSpeed;
        }
        set
        {
            _mpRecoverSpeed = value;
        }
    }

    public int HurtMpRecover
    {
        get
        {
            return _hurtMpRecover;
        }
        set
        {
            _hurtMpRecover = value;
        }
    }

    public int SpRecoverSpeedPct
    {
        get
        {
            return _spRecoverSpeedPct;
        }
        set
        {
            _spRecoverSpeedPct = value;
        }
    }

    public int SpRecoverInterval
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

    public int DashSpCostPct
    {
        get
        {
            return _dashSpCostPct;
        }
        set
        {
            _dashSpCostPct = value;
        }
    }

    /// <summary>
    /// The getter returns the stored array itself, so changing its elements changes this config.
    /// </summary>
    public int[] SkillList
    {
        get
        {
            return _skillList;
        }
        set
        {
            _skillList = value;
        }
    }

    /// <summary>
    /// Like SkillList, this returns the stored array, not a copy.
    /// </summary>
    public PassiveSkillConfig[] PassiveSkillList
    {
        get
        {
            return _passiveSkillList;
        }
        set
        {
            _passiveSkillList = value;
        }
    }

    /// <summary>
    /// Replaces the whole array on each call; ConfigLoader.Split splits the text on ';' and returns
    /// the ints.
    /// </summary>
    public void ParseSkillList(string text)
    {
        _skillList = ConfigLoader.Split(text, ';');
    }

    /// <summary>
    /// Also replaces the whole array; the text must be in the format
    /// ConfigLoader.ParseArrayOfStruct expects for PassiveSkillConfig.
    /// </summary>
    public void ParsePassiveSkillList(string text)
    {
        _passiveSkillList = ConfigLoader.ParseArrayOfStruct<PassiveSkillConfig>(text);
    }
}
