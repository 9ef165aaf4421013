/*
 * Serializable data row for one announcement, exposing six integer fields through get/set
 * properties with no parsing or validation.
 */
using System;
using UnityEngine;

[Serializable]
public class AnnouncementConfig
{
    [SerializeField]
    private int _announcementID;
    [SerializeField]
    private int _priority;
    [SerializeField]
    private int _useChannel;
    [SerializeField]
    private int _socrollContent;
    [SerializeField]
    private int _promptingMark;
    [SerializeField]
    private int _announcementContentID;

    public int AnnouncementID
    {
        get
        {
            return _announcementID;
        }
        set
        {
            _announcementID = value;
        }
    }

    /// <summary>
    /// Stored exactly as set; nothing here orders, clamps or checks it, so any range rule must be
    /// kept by the code that reads it.
    /// </summary>
    public int Priority
    {
        get
        {
            return _priority;
        }
        set
        {
            _priority = value;
        }
    }

    public int UseChannel
    {
        get
        {
            return _useChannel;
        }
        set
        {
            _useChannel = value;
        }
    }

    public int SocrollContent
    {
        get
        {
            return _socrollContent;
        }
        set
        {
            _socrollContent = value;
        }
    }

    public int PromptingMark
    {
        get
        {
            return _promptingMark;
        }
        set
        {
            _promptingMark = value;
        }
    }

    public int AnnouncementContentID
    {
        get
        {
            return _announcementContentID;
        }
        set
        {
            _announcementContentID = value;
        }
    }
}
