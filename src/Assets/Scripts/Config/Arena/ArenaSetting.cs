/*
 * A serializable arena setting row keyed by ConfigId. It holds a level and an array of injury
 * entries, each pairing a value with a description text id. All three fields are serialized and
 * can also be set through the properties.
 */
using System;
using UnityEngine;

[Serializable]
public class ArenaSetting
{
    [SerializeField]
    private int _configId;
    [SerializeField]
    private int _level;
    [SerializeField]
    private InjuryDescription[] _injury;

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

    public int Level
    {
        get
        {
            return _level;
        }
        set
        {
            _level = value;
        }
    }

    public InjuryDescription[] Injury
    {
        get
        {
            return _injury;
        }
        set
        {
            _injury = value;
        }
    }

    [Serializable]
    public struct InjuryDescription
    {
        public int value;
        public int descriptionId;
    }
}
