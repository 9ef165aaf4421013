/*
 * Holds one soul trial row: an id, a name stored as an int, a gold ratio, an energy reward and
 * trial points. Each field sits behind a plain get/set property with no checks.
 */
using UnityEngine;

[System.Serializable]
public class SoulTrialConfig
{
    /// <summary>
    /// Unity saves these private fields by name, so renaming one drops values already saved under
    /// the old name.
    /// </summary>
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _name;

    [SerializeField]
    private int _addGoldRatio;

    [SerializeField]
    private int _energyReward;

    [SerializeField]
    private int _trialPoint;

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

    public int AddGoldRatio
    {
        get
        {
            return _addGoldRatio;
        }
        set
        {
            _addGoldRatio = value;
        }
    }

    public int EnergyReward
    {
        get
        {
            return _energyReward;
        }
        set
        {
            _energyReward = value;
        }
    }

    public int TrialPoint
    {
        get
        {
            return _trialPoint;
        }
        set
        {
            _trialPoint = value;
        }
    }
}
