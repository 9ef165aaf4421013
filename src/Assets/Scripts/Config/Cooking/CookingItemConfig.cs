/*
 * A cooking item row holding only its Id, which is also its key in CookingItemConfigs.
 */
using System;
using UnityEngine;

[Serializable]
public class CookingItemConfig
{
    [SerializeField]
    private int _id;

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
}
