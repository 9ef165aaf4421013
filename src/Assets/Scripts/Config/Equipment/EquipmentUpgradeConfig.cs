/*
 * Upgrade cost row: an Id and a NeedMoney amount, both private serialized fields with plain
 * get/set properties. EquipmentUpgradeConfigs keys rows on Id.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentUpgradeConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _needMoney;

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

    public int NeedMoney
    {
        get
        {
            return _needMoney;
        }
        set
        {
            _needMoney = value;
        }
    }
}
