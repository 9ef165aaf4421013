/*
 * One sign-in setting row with a ConfigId, single int Item, Soul and NeedLevel values, and a
 * RewardCharacter array. Only the array has a Parse method, which fills it from ';'-separated cell
 * text through ConfigLoader.Split; the other fields are set through plain properties.
 */
using UnityEngine;

[System.Serializable]
public class SignInSetting
{
    [SerializeField]
    private int _configId;
    
    [SerializeField]
    private int _item;

    [SerializeField]
    private int _soul;

    [SerializeField]
    private int[] _rewardCharacter;

    [SerializeField]
    private int _needLevel;

    public SignInSetting()
    {
    }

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

    public int Item
    {
        get
        {
            return _item;
        }
        set
        {
            _item = value;
        }
    }

    public int Soul
    {
        get
        {
            return _soul;
        }
        set
        {
            _soul = value;
        }
    }

    /// <summary>
    /// The getter hands out the stored array itself, so changing its elements changes this setting.
    /// </summary>
    public int[] RewardCharacter
    {
        get
        {
            return _rewardCharacter;
        }
        set
        {
            _rewardCharacter = value;
        }
    }

    public int NeedLevel
    {
        get
        {
            return _needLevel;
        }
        set
        {
            _needLevel = value;
        }
    }

    public void ParseRewardCharacter(string text)
    {
        _rewardCharacter = ConfigLoader.Split(text, ';');
    }
}
