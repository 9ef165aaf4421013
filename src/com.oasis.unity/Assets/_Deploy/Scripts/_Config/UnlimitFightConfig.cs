/*
 * A serializable config row read by ConfigLoader. It holds an id, two int values, an array of
 * opponent entries that each carry a charId, and an int array. The two Parse methods turn a text
 * cell into each of the arrays.
 */
using UnityEngine;

[System.Serializable]
public class UnlimitFightConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _needItem;

    [SerializeField]
    private int _freeTime;

    [SerializeField]
    private CharacterInfo[] _opponent;

    [SerializeField]
    private int[] _rewardPreview;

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

    public int NeedItem
    {
        get
        {
            return _needItem;
        }
        set
        {
            _needItem = value;
        }
    }

    public int FreeTime
    {
        get
        {
            return _freeTime;
        }
        set
        {
            _freeTime = value;
        }
    }

    public CharacterInfo[] Opponent
    {
        get
        {
            return _opponent;
        }
        set
        {
            _opponent = value;
        }
    }

    public int[] RewardPreview
    {
        get
        {
            return _rewardPreview;
        }
        set
        {
            _rewardPreview = value;
        }
    }

    public void ParseOpponent(string text)
    {
        // Replaces the whole array with what ConfigLoader.ParseArrayOfStruct reads from the cell;
        // the cell's text format is set there.
        _opponent = ConfigLoader.ParseArrayOfStruct<CharacterInfo>(text);
    }

    public void ParseRewardPreview(string text)
    {
        // Splits the cell on semicolons into ints through ConfigLoader.Split, replacing any
        // earlier array.
        _rewardPreview = ConfigLoader.Split(text, ';');
    }

    [System.Serializable]
    public struct CharacterInfo
    {
        public int charId;
    }
}
