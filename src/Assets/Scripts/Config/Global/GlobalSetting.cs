/*
 * Serializable set of game-wide values: mostly ints, plus one float and one
 * AttributeFightAbilityFactor struct, each exposed through a property that reads or writes its
 * field directly. No setter clamps or validates, so a zero or negative MaxPlayerLevel,
 * MaxFriendListNum or MaxBlackListNum is stored as given. Any limit has to be enforced where the
 * value is read.
 */
using System;
using UnityEngine;

[Serializable]
public class GlobalSetting
{
    /// <summary>
    /// Row identifier; this class only stores it and never reads it itself.
    /// </summary>
    [SerializeField]
    private int _configId;
    /// <summary>
    /// Stored as a plain int, so comparing two versions is a numeric comparison: 10 counts as
    /// greater than 9.
    /// </summary>
    [SerializeField]
    private int _gameVersion;
    [SerializeField]
    private int _maxPlayerLevel;
    [SerializeField]
    private int _energyAutoRecover;
    [SerializeField]
    private int _sweepNeed;
    [SerializeField]
    private int _autoFightLevel;
    [SerializeField]
    private int _controlModeNeedMission;
    [SerializeField]
    private int _fightAbilityDifference;
    /// <summary>
    /// Holds five float weights named atk, crit, def, hp and sta. A default struct has all five at
    /// 0, so an unset factor gives every attribute zero weight.
    /// </summary>
    [SerializeField]
    private AttributeFightAbilityFactor _fightAbilityFactor;
    /// <summary>
    /// An int, so this threshold holds whole numbers only and cannot hold a fraction such as 0.3.
    /// </summary>
    [SerializeField]
    private int _lowHp;
    [SerializeField]
    private int _messageAmount;
    [SerializeField]
    private int _speakUseItem;
    [SerializeField]
    private int _speakConsume;
    /// <summary>
    /// The friend list and blacklist caps are independent values; nothing here ties one to the
    /// other.
    /// </summary>
    [SerializeField]
    private int _maxFriendListNum;
    [SerializeField]
    private int _maxBlackListNum;
    [SerializeField]
    private int _monthCardCeiling;
    [SerializeField]
    private int _privilegeCardCeiling;
    [SerializeField]
    private int _refreshPlayerInterval;
    /// <summary>
    /// The only float among the scalar settings, so a value such as 0.5 keeps its fraction here,
    /// unlike in the int fields.
    /// </summary>
    [SerializeField]
    private float _supportScale;

    public int ConfigId
    {
        get
        {
            return _configId;
        }
        set
        {
            _configId = value;
        }
    }

    public int GameVersion
    {
        get
        {
            return _gameVersion;
        }
        set
        {
            _gameVersion = value;
        }
    }

    public int MaxPlayerLevel
    {
        get
        {
            return _maxPlayerLevel;
        }
        set
        {
            _maxPlayerLevel = value;
        }
    }

    public int EnergyAutoRecover
    {
        get
        {
            return _energyAutoRecover;
        }
        set
        {
            _energyAutoRecover = value;
        }
    }

    public int SweepNeed
    {
        get
        {
            return _sweepNeed;
        }
        set
        {
            _sweepNeed = value;
        }
    }

    public int AutoFightLevel
    {
        get
        {
            return _autoFightLevel;
        }
        set
        {
            _autoFightLevel = value;
        }
    }

    public int ControlModeNeedMission
    {
        get
        {
            return _controlModeNeedMission;
        }
        set
        {
            _controlModeNeedMission = value;
        }
    }

    public int FightAbilityDifference
    {
        get
        {
            return _fightAbilityDifference;
        }
        set
        {
            _fightAbilityDifference = value;
        }
    }

    /// <summary>
    /// The getter returns a copy of the struct, so setting.FightAbilityFactor.atk = 1 does not
    /// compile. Copy it into a local, change the weight there, and assign the whole struct back
    /// through this setter; changing a copy alone leaves the stored weights unchanged.
    /// </summary>
    public AttributeFightAbilityFactor FightAbilityFactor
    {
        get
        {
            return _fightAbilityFactor;
        }
        set
        {
            _fightAbilityFactor = value;
        }
    }

    public int LowHp
    {
        get
        {
            return _lowHp;
        }
        set
        {
            _lowHp = value;
        }
    }

    public int MessageAmount
    {
        get
        {
            return _messageAmount;
        }
        set
        {
            _messageAmount = value;
        }
    }

    public int SpeakUseItem
    {
        get
        {
            return _speakUseItem;
        }
        set
        {
            _speakUseItem = value;
        }
    }

    public int SpeakConsume
    {
        get
        {
            return _speakConsume;
        }
        set
        {
            _speakConsume = value;
        }
    }

    public int MaxFriendListNum
    {
        get
        {
            return _maxFriendListNum;
        }
        set
        {
            _maxFriendListNum = value;
        }
    }

    public int MaxBlackListNum
    {
        get
        {
            return _maxBlackListNum;
        }
        set
        {
            _maxBlackListNum = value;
        }
    }

    public int MonthCardCeiling
    {
        get
        {
            return _monthCardCeiling;
        }
        set
        {
            _monthCardCeiling = value;
        }
    }

    public int PrivilegeCardCeiling
    {
        get
        {
            return _privilegeCardCeiling;
        }
        set
        {
            _privilegeCardCeiling = value;
        }
    }

    public int RefreshPlayerInterval
    {
        get
        {
            return _refreshPlayerInterval;
        }
        set
        {
            _refreshPlayerInterval = value;
        }
    }

    public float SupportScale
    {
        get
        {
            return _supportScale;
        }
        set
        {
            _supportScale = value;
        }
    }
}
