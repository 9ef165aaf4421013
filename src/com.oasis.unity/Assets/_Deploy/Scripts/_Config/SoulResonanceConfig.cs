/*
 * Holds one soul resonance row that links a character to a resonance group by id, with each field
 * behind a plain get/set property.
 */
using UnityEngine;

[System.Serializable]
public class SoulResonanceConfig
{
    /// <summary>
    /// Unity saves these fields by name, so renaming one loses stored values.
    /// </summary>
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _groupId; // 所属的共鸣组(灵魂共鸣组合技能配置)

    [SerializeField]
    private int _characterId; // 与之共鸣的角色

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

    public int GroupId
    {
        get
        {
            return _groupId;
        }
        set
        {
            _groupId = value;
        }
    }

    public int CharacterId
    {
        get
        {
            return _characterId;
        }
        set
        {
            _characterId = value;
        }
    }
}
