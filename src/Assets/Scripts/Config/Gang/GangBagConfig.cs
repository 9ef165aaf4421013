/*
 * Serializable row of ten ints, keyed by Id in GangBagConfigs. Each property passes straight
 * through to its serialized field. Nothing here checks ranges or relations between fields, so a
 * SoulCost of zero or a negative ExistTime is stored unchanged. Any such rule has to be enforced
 * by the code that reads the row.
 */
using System;
using UnityEngine;

[Serializable]
public class GangBagConfig
{
    /// <summary>
    /// This is the lookup key; GangBagConfigs.OnAfterDeserialize throws if two rows share it.
    /// </summary>
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _vipLevel;
    [SerializeField]
    private int _soulCost;
    [SerializeField]
    private int _bagCopy;
    /// <summary>
    /// AddEnergy and ExtraEnergy are separate fields. Nothing in this class combines them or makes
    /// one depend on the other, so each must be set on its own.
    /// </summary>
    [SerializeField]
    private int _addEnergy;
    [SerializeField]
    private int _contributionReward;
    [SerializeField]
    private int _gangExp;
    [SerializeField]
    private int _gangPoint;
    [SerializeField]
    private int _extraEnergy;
    /// <summary>
    /// A bare int whose unit is not fixed by this class, so every reader must treat it the same
    /// way.
    /// </summary>
    [SerializeField]
    private int _existTime;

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

    public int VipLevel
    {
        get
        {
            return _vipLevel;
        }
        set
        {
            _vipLevel = value;
        }
    }

    public int SoulCost
    {
        get
        {
            return _soulCost;
        }
        set
        {
            _soulCost = value;
        }
    }

    public int BagCopy
    {
        get
        {
            return _bagCopy;
        }
        set
        {
            _bagCopy = value;
        }
    }

    public int AddEnergy
    {
        get
        {
            return _addEnergy;
        }
        set
        {
            _addEnergy = value;
        }
    }

    public int ContributionReward
    {
        get
        {
            return _contributionReward;
        }
        set
        {
            _contributionReward = value;
        }
    }

    public int GangExp
    {
        get
        {
            return _gangExp;
        }
        set
        {
            _gangExp = value;
        }
    }

    public int GangPoint
    {
        get
        {
            return _gangPoint;
        }
        set
        {
            _gangPoint = value;
        }
    }

    public int ExtraEnergy
    {
        get
        {
            return _extraEnergy;
        }
        set
        {
            _extraEnergy = value;
        }
    }

    public int ExistTime
    {
        get
        {
            return _existTime;
        }
        set
        {
            _existTime = value;
        }
    }
}
