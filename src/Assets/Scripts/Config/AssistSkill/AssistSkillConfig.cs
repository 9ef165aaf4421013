/*
 * One row of the assist skill table: an Id, the SkillId it grants and a NeedGirl id list, plus
 * static helpers that pack and unpack a two-part Id.
 */
using System;
using UnityEngine;

[Serializable]
public class AssistSkillConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _skillId;
    [SerializeField]
    private int[] _needGirl;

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

    public int SkillId
    {
        get
        {
            return _skillId;
        }
        set
        {
            _skillId = value;
        }
    }

    public int[] NeedGirl
    {
        get
        {
            return _needGirl;
        }
        set
        {
            _needGirl = value;
        }
    }

    /// <summary>
    /// Packs index and level into one Id: index 3 at level 5 gives 305, and GetIndex(305) gives
    /// back 3. The round trip only holds while level stays within 0 to 99.
    /// </summary>
    public static int GetConfigId(int index, int level)
    {
        return index * 100 + level;
    }

    public static int GetIndex(int id)
    {
        return id / 100;
    }
}
