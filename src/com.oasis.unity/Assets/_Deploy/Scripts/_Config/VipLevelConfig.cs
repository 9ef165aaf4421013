/*
 * A serializable VIP level row holding an id, an int DescText and two struct arrays of Gift and
 * RewardItem. ParseGiftItem and ParseVipGift fill those arrays from text cells through
 * ConfigLoader.ParseArrayOfStruct.
 */
using UnityEngine;

[System.Serializable]
public class VipLevelConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _descText;

    [SerializeField]
    private Gift[] _giftItem;

    [SerializeField]
    private RewardItem[] _vipGift;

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

    public int DescText
    {
        get
        {
            return _descText;
        }
        set
        {
            _descText = value;
        }
    }

    public Gift[] GiftItem
    {
        get
        {
            return _giftItem;
        }
        set
        {
            _giftItem = value;
        }
    }

    public RewardItem[] VipGift
    {
        get
        {
            return _vipGift;
        }
        set
        {
            _vipGift = value;
        }
    }

    public void ParseGiftItem(string text)
    {
        // Each Parse call replaces the array outright rather than adding to it, so calling it
        // twice keeps only the second cell's entries.
        _giftItem = ConfigLoader.ParseArrayOfStruct<Gift>(text);
    }

    public void ParseVipGift(string text)
    {
        _vipGift = ConfigLoader.ParseArrayOfStruct<RewardItem>(text);
    }
}
