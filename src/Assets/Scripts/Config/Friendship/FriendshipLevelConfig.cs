/*
 * Serializable row pairing an Id with a CharacterAttributes value. FriendshipLevelConfigs looks
 * rows up by Id, and both properties read and write their fields directly.
 */
using System;
using UnityEngine;

[Serializable]
public class FriendshipLevelConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private CharacterAttributes _attributeAdditive;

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

    public CharacterAttributes AttributeAdditive
    {
        get
        {
            return _attributeAdditive;
        }
        set
        {
            _attributeAdditive = value;
        }
    }
}
