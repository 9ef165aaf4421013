/*
 * Rank-up row with an Id, an int Name and a CharacterAttributes block, plus a static helper that
 * packs an equipment id and a stage into one id.
 */
using System;
using UnityEngine;

[Serializable]
public class EquipmentRankupConfig
{
    [SerializeField]
    private int _id;
    [SerializeField]
    private int _name;
    [SerializeField]
    private CharacterAttributes _attributes;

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

    public CharacterAttributes Attributes
    {
        get
        {
            return _attributes;
        }
        set
        {
            _attributes = value;
        }
    }

    public static int GetConfigId(int equipmentId, int stage)
    {
        // Example: equipmentId 12 and stage 3 give 1203. Stages above 99 collide with the next
        // equipment, and equipment ids past about 21 million overflow int.
        return equipmentId * 100 + stage;
    }
}
