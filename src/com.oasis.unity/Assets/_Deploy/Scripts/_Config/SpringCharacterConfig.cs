/*
 * A serializable row that holds only its Id, the key SpringCharacterConfigs indexes it by.
 */
using UnityEngine;

[System.Serializable]
public class SpringCharacterConfig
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
