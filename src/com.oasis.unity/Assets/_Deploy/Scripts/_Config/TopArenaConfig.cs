/*
 * A serializable row with an Id key and a LevelName integer, both private serialized fields
 * exposed through plain properties.
 */
using UnityEngine;

[System.Serializable]
public class TopArenaConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _levelName;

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

    public int LevelName
    {
        get
        {
            return _levelName;
        }
        set
        {
            _levelName = value;
        }
    }
}
