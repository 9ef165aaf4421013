/*
 * Serializable settings for exchange: a player-level gate, an energy amount per retrieval, and two
 * per-mode arrays for experience retrieval, keyed by ConfigId in ExchangeSettings. Properties pass
 * values straight through. The array getters return the stored arrays themselves, so writing into
 * an element changes the setting for every reader.
 */
using System;
using UnityEngine;

[Serializable]
public class ExchangeSetting
{
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _needPlayerLevel;       // 开启兑换需要的玩家等级

    [SerializeField]
    private int _addEnergy;             // 资源找回：找回一次体力得到的体力

    [SerializeField]
    private float[] _retrieveExpPercent; // 资源找回：按找回方式(RetrieveMgr.RetrieveExpMode)找回经验的比例

    [SerializeField]
    private int[] _retrieveExpCost;     // 资源找回：按找回方式每找回 100 经验花费的魂石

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

    public int NeedPlayerLevel
    {
        get
        {
            return _needPlayerLevel;
        }
        set
        {
            _needPlayerLevel = value;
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

    public float[] RetrieveExpPercent
    {
        get
        {
            return _retrieveExpPercent;
        }
        set
        {
            _retrieveExpPercent = value;
        }
    }

    /// <summary>
    /// This array is indexed by the same mode as RetrieveExpPercent, so both arrays need an entry
    /// for every mode that is used.
    /// </summary>
    public int[] RetrieveExpCost
    {
        get
        {
            return _retrieveExpCost;
        }
        set
        {
            _retrieveExpCost = value;
        }
    }
}
