/*
 * Pairs an Id with an array of monster ids, which ParseMonsterId fills from ';'-separated text
 * through ConfigLoader.Split.
 */
using UnityEngine;

[System.Serializable]
public class MonsterInLevelConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int[] _monsterId;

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

    /// <summary>
    /// Returns the stored array itself, not a copy.
    /// </summary>
    public int[] MonsterId
    {
        get
        {
            return _monsterId;
        }
        set
        {
            _monsterId = value;
        }
    }

    public void ParseMonsterId(string text)
    {
        _monsterId = ConfigLoader.Split(text, ';');
    }
}
