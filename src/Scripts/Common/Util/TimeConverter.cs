/*
 * Turns server Unix seconds into a wall-clock DateTime for the server's time zone. Epoch plus the
 * seconds gives UTC, and the stored offset is then added; until SetDateTimeOffset runs, that
 * offset is the device's.
 */
using System;

/// <summary>
/// 服务器时间换算：服务器下发的 Unix 时间（秒）按服务器时区换算成日期时间。
/// 服务器时区由 SetDateTimeOffset 设置（相对 UTC 的偏移，秒），设置前使用本机时区。
/// </summary>
public static class TimeConverter
{
    private static readonly DateTime UNIX_EPOCH = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

    /// <summary>
    /// BaseUtcOffset ignores daylight saving, so the default is the device's standard offset.
    /// </summary>
    private static TimeSpan _dateTimeOffset = TimeZoneInfo.Local.BaseUtcOffset;

    public static void SetDateTimeOffset(long offsetSeconds)
    {
        _dateTimeOffset = TimeSpan.FromSeconds(offsetSeconds);
    }

    /// <summary>
    /// Unix 时间（秒）转为服务器时区的日期时间
    /// </summary>
    public static DateTime ConvertUnixTimeToDateTime(long unixTime)
    {
        DateTime utc = UNIX_EPOCH.AddSeconds(unixTime);
        // The result is marked Unspecified because it is neither UTC nor device time. For example,
        // unixTime 3600 with offset 28800 s gives epoch plus 9 hours.
        return DateTime.SpecifyKind(utc + _dateTimeOffset, DateTimeKind.Unspecified);
    }

    /// <summary>
    /// 秒数转为时长
    /// </summary>
    public static TimeSpan ConvertUnixTimeToTimeDuration(long seconds)
    {
        return TimeSpan.FromSeconds(seconds);
    }
}
