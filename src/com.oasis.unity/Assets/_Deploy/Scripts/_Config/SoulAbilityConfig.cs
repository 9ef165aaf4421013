/*
 * Holds one soul ability row: name and description ids, an effect type, a maximum level, a cost
 * and an activation condition. The nested ActiveCondition struct pairs a stage with an equip
 * level. ParseActivateCondition fills that struct from a text cell through
 * ConfigLoader.ParseStruct.
 */
using UnityEngine;

[System.Serializable]
public class SoulAbilityConfig
{
    [SerializeField]
    private int _iD;

    [SerializeField]
    private int _name;

    [SerializeField]
    private int _desc;

    [SerializeField]
    private int _effectType;

    [SerializeField]
    private int _maxLevel;

    [SerializeField]
    private int _cost;

    [SerializeField]
    private ActiveCondition _activateCondition;

    public int ID
    {
        get
        {
            return _iD;
        }
        set
        {
            _iD = value;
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

    public int EffectType
    {
        get
        {
            return _effectType;
        }
        set
        {
            _effectType = value;
        }
    }

    public int MaxLevel
    {
        get
        {
            return _maxLevel;
        }
        set
        {
            _maxLevel = value;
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

    /// <summary>
    /// ActiveCondition is a struct, so the getter returns a copy. Changing a field on that copy
    /// leaves this config as it was; only the setter or ParseActivateCondition changes the stored
    /// value.
    /// </summary>
    public ActiveCondition ActivateCondition
    {
        get
        {
            return _activateCondition;
        }
        set
        {
            _activateCondition = value;
        }
    }

    public void ParseActivateCondition(string text)
    {
        _activateCondition = ConfigLoader.ParseStruct<ActiveCondition>(text);
    }

    /// <summary>
    /// The struct is marked Serializable, so Unity serializes its public fields as part of the
    /// owning config.
    /// </summary>
    [System.Serializable]
    public struct ActiveCondition
    {
        public int stage;
        public int equipLevel;
    }
}
