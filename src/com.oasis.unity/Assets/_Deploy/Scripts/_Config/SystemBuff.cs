/*
 * A serializable base row with an Id and an AttributeTypeValueEx array. ParseAttributes fills the
 * array by passing the text to ConfigLoader.ParseArrayOfStruct, and SystemBuffConfig derives from
 * this class.
 */
using UnityEngine;

// 系统buff：buff编号和每级的属性加成
[System.Serializable]
public class SystemBuff
{
    [SerializeField]
    private int _id;

    [SerializeField]
    private AttributeTypeValueEx[] _attributes;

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

    public AttributeTypeValueEx[] Attributes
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

    public void ParseAttributes(string text)
    {
        // Replaces the whole array with the parsed result.
        _attributes = ConfigLoader.ParseArrayOfStruct<AttributeTypeValueEx>(text);
    }
}
