/*
 * Holds one login reward row: an Id, an int DayNumDesc and a Gift array, which ParseGift replaces
 * with whatever ConfigLoader.ParseArrayOfStruct reads from a text cell.
 */
using UnityEngine;

[System.Serializable]
public class LoginRewardConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _dayNumDesc;

    [SerializeField]
    private Gift[] _gift;

    public int Id
    {
        get { return _id; }
        set { _id = value; }
    }

    public int DayNumDesc
    {
        get { return _dayNumDesc; }
        set { _dayNumDesc = value; }
    }

    public Gift[] Gift
    {
        get { return _gift; }
        set { _gift = value; }
    }

    public void ParseGift(string text) {
        _gift = ConfigLoader.ParseArrayOfStruct<Gift>(text);
    }
}
