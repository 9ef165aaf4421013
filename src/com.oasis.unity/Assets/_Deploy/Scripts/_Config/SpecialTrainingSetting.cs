/*
 * A serializable row that holds only its ConfigId, the key its settings collection indexes it by.
 */
using UnityEngine;

[System.Serializable]
public class SpecialTrainingSetting
{
    [SerializeField]
    private int _configId;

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
}
