/*
 * Holds one ranking settings row: a config id, a character order, an award value, a request
 * interval and a level requirement. ParseCharacterOrder fills the order from text, and every other
 * field is set through its property or by Unity's serializer.
 */
using UnityEngine;

[System.Serializable]
public class RankingSetting
{
    [SerializeField]
    private int _configID;

    [SerializeField]
    private int[] _characterOrder;

    [SerializeField]
    private int _characterRankingAward;

    [SerializeField]
    private int _requestTimeInterval;

    [SerializeField]
    private int _roleRankingNeedLevel;

    public int ConfigID
    {
        get
        {
            return _configID;
        }
        set
        {
            _configID = value;
        }
    }

    /// <summary>
    /// The getter and setter pass the array reference itself, so editing the returned array changes
    /// this setting.
    /// </summary>
    public int[] CharacterOrder
    {
        get
        {
            return _characterOrder;
        }
        set
        {
            _characterOrder = value;
        }
    }

    public int CharacterRankingAward
    {
        get
        {
            return _characterRankingAward;
        }
        set
        {
            _characterRankingAward = value;
        }
    }

    public int RequestTimeInterval
    {
        get
        {
            return _requestTimeInterval;
        }
        set
        {
            _requestTimeInterval = value;
        }
    }

    public int RoleRankingNeedLevel
    {
        get
        {
            return _roleRankingNeedLevel;
        }
        set
        {
            _roleRankingNeedLevel = value;
        }
    }

    /// <summary>
    /// Splits the text on ';' through ConfigLoader.Split and replaces the whole array rather than
    /// appending to it.
    /// </summary>
    public void ParseCharacterOrder(string text)
    {
        _characterOrder = ConfigLoader.Split(text, ';');
    }
}
