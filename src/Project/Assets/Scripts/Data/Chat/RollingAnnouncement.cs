/*
 * Holds the text and priority of a scrolling announcement, with line breaks removed from the text.
 */
using System;
using System.Text.RegularExpressions;

public class RollingAnnouncement
{
    private string _content;
    private int _priority;

    public string Content
    {
        get
        {
            return _content;
        }
    }

    public int priority
    {
        get
        {
            return _priority;
        }
    }

    public RollingAnnouncement(string content, int priority)
    {
        // For example "Hi\r\nall" becomes "Hiall"; a null content makes Regex.Replace throw.
        _content = Regex.Replace(content, @"[\n\r]", String.Empty);
        _priority = priority;
    }
}
