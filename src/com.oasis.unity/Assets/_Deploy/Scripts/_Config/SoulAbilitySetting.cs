/*
 * Holds one soul ability settings row: a config id and three skill point numbers for a recovery
 * maximum, a recharge amount and a recharge cost.
 */
using UnityEngine;

[System.Serializable]
public class SoulAbilitySetting
{
    /// <summary>
    /// Each property reads and writes its field directly with no range check, so zero or negative
    /// values pass through unchanged. Unity saves these fields by name.
    /// </summary>
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _recoverMaxSkillpoint;

    [SerializeField]
    private int _rechargeSkillpoint;

    [SerializeField]
    private int _rechargeSkillpointCost;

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

    public int RecoverMaxSkillpoint
    {
        get
        {
            return _recoverMaxSkillpoint;
        }
        set
        {
            _recoverMaxSkillpoint = value;
        }
    }

    public int RechargeSkillpoint
    {
        get
        {
            return _rechargeSkillpoint;
        }
        set
        {
            _rechargeSkillpoint = value;
        }
    }

    public int RechargeSkillpointCost
    {
        get
        {
            return _rechargeSkillpointCost;
        }
        set
        {
            _rechargeSkillpointCost = value;
        }
    }
}
