/*
 * A serializable row with a ConfigId key, a VipTime integer and a BubbleText integer array that
 * ParseBubbleText fills from ';'-separated text.
 */
using UnityEngine;

[System.Serializable]
public class SpringSetting
{
    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _vipTime;

    [SerializeField]
    private int[] _bubbleText;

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

    public int VipTime
    {
        get
        {
            return _vipTime;
        }
        set
        {
            _vipTime = value;
        }
    }

    public int[] BubbleText
    {
        get
        {
            return _bubbleText;
        }
        set
        {
            _bubbleText = value;
        }
    }

    public void ParseBubbleText(string text)
    {
        // Replaces the whole array with the result of ConfigLoader.Split instead of appending to
        // it.
        _bubbleText = ConfigLoader.Split(text, ';');
    }
}
