/*
 * One row of death-power data: an Id, a PowerName stored as an int, a BuffId and a
 * ConsumptionInPower value, each a serialized private field behind a plain get/set property.
 */
using System;
using UnityEngine;

[Serializable]
public class DeathPowerConfig
{
    /// <summary>
    /// The fields are private but marked SerializeField, so Unity's serializer still writes them;
    /// the properties add no checks.
    /// </summary>
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _powerName;
    [SerializeField]
    private int _buffId;
    [SerializeField]
    private int _consumptionInPower;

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

    public int PowerName
    {
        get
        {
            return _powerName;
        }
        set
        {
            _powerName = value;
        }
    }

    public int BuffId
    {
        get
        {
            return _buffId;
        }
        set
        {
            _buffId = value;
        }
    }

    public int ConsumptionInPower
    {
        get
        {
            return _consumptionInPower;
        }
        set
        {
            _consumptionInPower = value;
        }
    }
}
