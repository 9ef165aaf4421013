/*
 * One sign-in reward row: an Id, which SignInConfigs uses as its key, and one SignRewardItem per
 * calendar month. Each month field is filled from its own cell by the matching Parse method
 * through ConfigLoader.ParseStruct, and GetCurMonthReward picks the field for a month number. The
 * rewardCount and rewardId auto-properties stand apart from this. No method here reads or writes
 * them, and Unity serialization skips auto-property backing fields, so they are not saved with the
 * rest.
 */
using UnityEngine;

[System.Serializable]
public class SignInConfig
{
    [SerializeField]
    private int _id;

    /// <summary>
    /// The twelve month fields share one type and are set independently; a month whose Parse method
    /// never ran keeps its field default.
    /// </summary>
    [SerializeField]
    private SignRewardItem _january;

    [SerializeField]
    private SignRewardItem _february;

    [SerializeField]
    private SignRewardItem _march;

    [SerializeField]
    private SignRewardItem _april;

    [SerializeField]
    private SignRewardItem _may;

    [SerializeField]
    private SignRewardItem _june;

    [SerializeField]
    private SignRewardItem _july;

    [SerializeField]
    private SignRewardItem _august;

    [SerializeField]
    private SignRewardItem _september;

    [SerializeField]
    private SignRewardItem _october;

    [SerializeField]
    private SignRewardItem _november;

    [SerializeField]
    private SignRewardItem _december;

    public SignInConfig()
    {
    }

    /// <summary>
    /// Key read by SignInConfigs.OnAfterDeserialize and matched by the "Id" column name in its
    /// LoadConfig, so renaming it means changing that string too.
    /// </summary>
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

    public SignRewardItem January
    {
        get
        {
            return _january;
        }
        set
        {
            _january = value;
        }
    }

    public SignRewardItem February
    {
        get
        {
            return _february;
        }
        set
        {
            _february = value;
        }
    }

    public SignRewardItem March
    {
        get
        {
            return _march;
        }
        set
        {
            _march = value;
        }
    }

    public SignRewardItem April
    {
        get
        {
            return _april;
        }
        set
        {
            _april = value;
        }
    }

    public SignRewardItem May
    {
        get
        {
            return _may;
        }
        set
        {
            _may = value;
        }
    }

    public SignRewardItem June
    {
        get
        {
            return _june;
        }
        set
        {
            _june = value;
        }
    }

    public SignRewardItem July
    {
        get
        {
            return _july;
        }
        set
        {
            _july = value;
        }
    }

    public SignRewardItem August
    {
        get
        {
            return _august;
        }
        set
        {
            _august = value;
        }
    }

    public SignRewardItem September
    {
        get
        {
            return _september;
        }
        set
        {
            _september = value;
        }
    }

    public SignRewardItem October
    {
        get
        {
            return _october;
        }
        set
        {
            _october = value;
        }
    }

    public SignRewardItem November
    {
        get
        {
            return _november;
        }
        set
        {
            _november = value;
        }
    }

    public SignRewardItem December
    {
        get
        {
            return _december;
        }
        set
        {
            _december = value;
        }
    }

	/// <summary>
	/// Maps month 1 to January through 12 to December; for example, month 7 returns _july. Any
	/// other number, such as 0 or 13, falls to default and gets a newly constructed SignRewardItem
	/// instead of one of the stored fields.
	/// </summary>
	public SignRewardItem GetCurMonthReward(int month)
	{
        switch (month)
        {
            case 1:
                return _january;
            case 2:
                return _february;
            case 3:
                return _march;
            case 4:
                return _april;
            case 5:
                return _may;
            case 6:
                return _june;
            case 7:
                return _july;
            case 8:
                return _august;
            case 9:
                return _september;
            case 10:
                return _october;
            case 11:
                return _november;
            case 12:
                return _december;
            default:
                return new SignRewardItem();
        }
	}
	
    /// <summary>
    /// ConfigLoader.ParseStruct builds a SignRewardItem from the cell text; the eleven methods
    /// below repeat this for their own month.
    /// </summary>
    public void ParseJanuary(string text)
    {
        _january = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseFebruary(string text)
    {
        _february = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseMarch(string text)
    {
        _march = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseApril(string text)
    {
        _april = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseMay(string text)
    {
        _may = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseJune(string text)
    {
        _june = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseJuly(string text)
    {
        _july = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseAugust(string text)
    {
        _august = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseSeptember(string text)
    {
        _september = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseOctober(string text)
    {
        _october = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseNovember(string text)
    {
        _november = ConfigLoader.ParseStruct<SignRewardItem>(text);

    }

    public void ParseDecember(string text)
    {
        _december = ConfigLoader.ParseStruct<SignRewardItem>(text);
    }

	/// <summary>
	/// Plain auto-properties outside the month data; nothing in this class sets them, so they hold
	/// 0 until a caller assigns them.
	/// </summary>
	public int rewardCount{get; set;}
	public int rewardId {get; set;}
}
