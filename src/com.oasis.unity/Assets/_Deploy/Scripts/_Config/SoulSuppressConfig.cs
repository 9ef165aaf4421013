/*
 * Holds one soul suppress row: an id, a texture, an up-level count, an array of required items and
 * a CharacterAttributesMin block. ParseNeedItem reads the item array through
 * ConfigLoader.ParseArrayOfStruct. ParseAttributes reads the attribute block through
 * ConfigLoader.Parse.
 */
using UnityEngine;

[System.Serializable]
public class SoulSuppressConfig
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private int _texture;

    [SerializeField]
    private int _upLevelNum;

    [SerializeField]
    private ItemNeed[] _needItem;

    [SerializeField]
    private CharacterAttributesMin _attributes;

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

    public int Texture
    {
        get
        {
            return _texture;
        }
        set
        {
            _texture = value;
        }
    }

    public int UpLevelNum
    {
        get
        {
            return _upLevelNum;
        }
        set
        {
            _upLevelNum = value;
        }
    }

    /// <summary>
    /// The getter returns the stored array itself, so callers that edit it change this config.
    /// </summary>
    public ItemNeed[] NeedItem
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

    public CharacterAttributesMin Attributes
    {
        get
        {
            return _attributes;
        }
        set
        {
            _attributes = value;
        }
    }

    public void ParseNeedItem(string text)
    {
        _needItem = ConfigLoader.ParseArrayOfStruct<ItemNeed>(text);
    }

    /// <summary>
    /// Uses Parse rather than ParseStruct or ParseArrayOfStruct, and replaces any earlier value.
    /// </summary>
    public void ParseAttributes(string text)
    {
        _attributes = ConfigLoader.Parse<CharacterAttributesMin>(text);
    }
}
