/*
 * A serializable row that pairs its own Id, the key used by SpiritSkeletonSkillsConfigs, with a
 * Skillid value. Both are private serialized fields behind plain properties.
 */
using UnityEngine;

[System.Serializable]
public class SpiritSkeletonSkillsConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _skillid;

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

    public int Skillid
    {
        get
        {
            return _skillid;
        }
        set
        {
            _skillid = value;
        }
    }
}
