/*
 * Holds one memory road setting row keyed by ConfigId: an activation level, a power-up ratio, and
 * two int arrays, CycleRewardPreview and TicketPrice, all exposed through plain get/set
 * properties.
 */
using UnityEngine;

[System.Serializable]
public class MemoryRoadSetting
{

    [SerializeField]
    private int _configId;

    [SerializeField]
    private int _activeLevel;

    [SerializeField]
    private int[] _cycleRewardPreview;

    [SerializeField]
    private int[] _ticketPrice;

    [SerializeField]
    private int _powerUpRatio;

    public int ConfigId
    {
        get { return _configId; }
        set { _configId = value; }
    }

    public int ActiveLevel
    {
        get { return _activeLevel; }
        set { _activeLevel = value; }
    }

    public int[] CycleRewardPreview
    {
        get { return _cycleRewardPreview; }
        set { _cycleRewardPreview = value; }
    }

    public int[] TicketPrice
    {
        get { return _ticketPrice; }
        set { _ticketPrice = value; }
    }

    public int PowerUpRatio
    {
        get { return _powerUpRatio; }
        set { _powerUpRatio = value; }
    }

    /// <summary>
    /// Both Parse methods overwrite their array with ConfigLoader.Split's result, using ';' as the
    /// separator, so a second call discards the array from the first.
    /// </summary>
    public void ParseTicketPrice(string text) {
        _ticketPrice = ConfigLoader.Split(text, ';');
    }

    public void ParseCycleRewardPreview(string text) {
        _cycleRewardPreview = ConfigLoader.Split(text, ';');
    }
}
