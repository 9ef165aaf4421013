/*
 * Data row for advance-trial settings, keyed by ConfigId rather than Id: AdvanceTrialSettings
 * passes "ConfigId" to ConfigLoader.Load and keys on it in OnAfterDeserialize. ParseTicketPrice
 * fills the price array from semicolon-separated text.
 */
using System;
using UnityEngine;

[Serializable]
public class AdvanceTrialSetting
{
    [SerializeField]
    private int _configId;
    [SerializeField]
    private int _activeLevel;
    [SerializeField]
    private int[] _ticketPrice;
    [SerializeField]
    private int _defaultTicket;
    [SerializeField]
    private int _buyTimes;
    [SerializeField]
    private int _lockedImage;
    
    public void ParseTicketPrice(string text)
    {
        // Splits the text on ';' into integers through ConfigLoader.Split, so "10;20;50" yields
        // three entries.
        _ticketPrice = ConfigLoader.Split(text, ';');
    }
    
    /// <summary>
    /// Renaming this property breaks the "ConfigId" string that AdvanceTrialSettings gives
    /// ConfigLoader.Load, and duplicate values make its OnAfterDeserialize throw.
    /// </summary>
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
    
    public int ActiveLevel
    {
        get
        {
            return _activeLevel;
        }
        set
        {
            _activeLevel = value;
        }
    }
    
    public int[] TicketPrice
    {
        get
        {
            return _ticketPrice;
        }
        set
        {
            _ticketPrice = value;
        }
    }
    
    public int DefaultTicket
    {
        get
        {
            return _defaultTicket;
        }
        set
        {
            _defaultTicket = value;
        }
    }
    
    public int BuyTimes
    {
        get
        {
            return _buyTimes;
        }
        set
        {
            _buyTimes = value;
        }
    }
    
    public int LockedImage
    {
        get
        {
            return _lockedImage;
        }
        set
        {
            _lockedImage = value;
        }
    }
}
