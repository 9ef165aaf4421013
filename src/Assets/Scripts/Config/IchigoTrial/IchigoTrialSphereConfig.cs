/*
 * A serializable row holding only an integer id, which IchigoTrialSphereConfigs uses as its key.
 */
using System;
using UnityEngine;

[Serializable]
public class IchigoTrialSphereConfig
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
