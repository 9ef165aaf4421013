/*
 * Serializable row holding an Id and four int amounts. ExchangeConfigs stores these rows in a
 * dictionary keyed by Id. Every property passes straight through to its serialized field with no
 * range checks, so zero or negative amounts are stored as given.
 */
using System;
using UnityEngine;

/// <summary>兑换配置表：一行是当天的第 Id 次兑换的花费和所得</summary>
[Serializable]
public class ExchangeConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _goldNeedSoul;          // 兑换金币花费的魂石

    [SerializeField]
    private int _gold;                  // 兑换得到的金币

    [SerializeField]
    private int _addEnergyNeedSoul;     // 兑换体力花费的魂石(资源找回按已找回的次数取这一行)

    [SerializeField]
    private int _health;                // 兑换得到的体力

    /// <summary>
    /// This is the key used by ExchangeConfigs; two rows with the same Id make its
    /// OnAfterDeserialize throw.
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

    public int GoldNeedSoul
    {
        get
        {
            return _goldNeedSoul;
        }
        set
        {
            _goldNeedSoul = value;
        }
    }

    public int Gold
    {
        get
        {
            return _gold;
        }
        set
        {
            _gold = value;
        }
    }

    public int AddEnergyNeedSoul
    {
        get
        {
            return _addEnergyNeedSoul;
        }
        set
        {
            _addEnergyNeedSoul = value;
        }
    }

    public int Health
    {
        get
        {
            return _health;
        }
        set
        {
            _health = value;
        }
    }
}
