/*
 * One serializable player-level row: the level Id, which PlayerLevelConfigs uses as its lookup
 * key, plus its Exp and MaxEnergy values. Each field has a plain get/set property.
 */
using UnityEngine;

[System.Serializable]
public class PlayerLevelConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _exp;

    [SerializeField]
    private int _maxEnergy;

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

    public int Exp
    {
        get
        {
            return _exp;
        }
        set
        {
            _exp = value;
        }
    }

    public int MaxEnergy
    {
        get
        {
            return _maxEnergy;
        }
        set
        {
            _maxEnergy = value;
        }
    }
}
