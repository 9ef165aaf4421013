/*
 * One serializable icon row: an integer id plus an array of IdPair entries that
 * IconConfigs.GetIconId scans to turn an id into a value.
 */
using System;
using UnityEngine;

[Serializable]
public class IconConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private IdPair[] _idList;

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

    public IdPair[] IdList
    {
        get
        {
            return _idList;
        }
        set
        {
            _idList = value;
        }
    }
}
