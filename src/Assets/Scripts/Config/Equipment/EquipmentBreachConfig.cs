/*
 * One equipment breach row: an Id, a BreachLevel and a BreachItem array of ItemNeed entries, each
 * stored in a private serialized field behind a get/set property that does no validation.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentBreachConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _breachLevel;
    [SerializeField]
    private ItemNeed[] _breachItem;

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

    public int BreachLevel
    {
        get
        {
            return _breachLevel;
        }
        set
        {
            _breachLevel = value;
        }
    }

    public ItemNeed[] BreachItem
    {
        get
        {
            return _breachItem;
        }
        set
        {
            _breachItem = value;
        }
    }
}
