/*
 * A serializable row of five integers. Id is what SystemGlobalConfigs.GetSystemGlobalConfig
 * matches to a BattleSystemType value, and the others are AssistSkill, SupportCharacter, Pause and
 * ShowDamage.
 */
using UnityEngine;

[System.Serializable]
public class SystemGlobalConfig
{
    /// <summary>
    /// This must equal the integer value of a BattleSystemType for that static lookup to find this
    /// row.
    /// </summary>
    [SerializeField]
    private int _id;

    /// <summary>
    /// The four fields after Id are plain ints with no parsing step.
    /// </summary>
    [SerializeField]
    private int _assistSkill;

    [SerializeField]
    private int _supportCharacter;

    [SerializeField]
    private int _pause;

    [SerializeField]
    private int _showDamage;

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

    public int AssistSkill
    {
        get
        {
            return _assistSkill;
        }
        set
        {
            _assistSkill = value;
        }
    }

    public int SupportCharacter
    {
        get
        {
            return _supportCharacter;
        }
        set
        {
            _supportCharacter = value;
        }
    }

    public int Pause
    {
        get
        {
            return _pause;
        }
        set
        {
            _pause = value;
        }
    }

    public int ShowDamage
    {
        get
        {
            return _showDamage;
        }
        set
        {
            _showDamage = value;
        }
    }
}
