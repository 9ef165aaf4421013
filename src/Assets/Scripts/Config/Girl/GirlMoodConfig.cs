/*
 * Serializable row holding only an Id, the key that GirlMoodConfigs indexes rows by.
 */
using System;
using UnityEngine;

[Serializable]
public class GirlMoodConfig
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
