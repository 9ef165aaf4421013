/*
 * Formats durations and timestamps for display. The float-taking duration formatters floor through
 * ToSeconds (59.9 gives 59, -3 gives 0), then split the total into days (86400), hours (3600) and
 * minutes (60) with integer division and remainders. The timestamp formatters pass Unix seconds to
 * TimeConverter and format the DateTime it returns. Clear and AppendNumber return the same
 * builder, so calls can be chained.
 */
using System;
using System.Text;
using UnityEngine;

/// <summary>
/// StringBuilder 扩展，以及倒计时、时长、日期的显示格式。
/// 时长参数为秒；日期参数为服务器的 Unix 时间（秒），按服务器时区显示（见 TimeConverter）。
/// </summary>
public static class StringBuilderExtension
{
    /// <summary>
    /// Setting Length to 0 empties the builder without giving up its capacity.
    /// </summary>
    public static StringBuilder Clear(this StringBuilder sb)
    {
        sb.Length = 0;
        return sb;
    }

    /// <summary>
    /// 追加整数的十进制数字，如 "-120"
    /// </summary>
    public static StringBuilder AppendNumber(this StringBuilder sb, int number)
    {
        return sb.Append(number);
    }

    /// <summary>
    /// 时:分:秒，如 "01:05:09"
    /// </summary>
    public static string TimeToString(float seconds)
    {
        int total = ToSeconds(seconds);
        // Hours are not wrapped at 24, so 90061 s (1d 1h 1m 1s) gives "25:01:01".
        return string.Format("{0:D2}:{1:D2}:{2:D2}", total / 3600, total / 60 % 60, total % 60);
    }

    /// <summary>
    /// 满一天时带天数，如 "2d 01:05:09"，否则同 TimeToString
    /// </summary>
    public static string TimeToString2(this float seconds)
    {
        int total = ToSeconds(seconds);
        int days = total / 86400;
        if (days > 0) {
            return string.Format("{0}d {1:D2}:{2:D2}:{3:D2}", days, total / 3600 % 24, total / 60 % 60, total % 60);
        }
        // Under a day, total is already whole and non-negative, so flooring it again in
        // TimeToString changes nothing.
        return TimeToString(total);
    }

    /// <summary>
    /// 最大的两个单位，如 "2d 5h"、"5h 30m"、"30m 9s"
    /// </summary>
    public static string TimeToString4(this float seconds)
    {
        int total = ToSeconds(seconds);
        int days = total / 86400;
        int hours = total / 3600 % 24;
        int minutes = total / 60 % 60;
        // Only the two largest units are shown and the rest is dropped without rounding: 90061 s
        // gives "1d 1h" and 3599 s gives "59m 59s".
        if (days > 0) {
            return string.Format("{0}d {1}h", days, hours);
        }
        if (hours > 0) {
            return string.Format("{0}h {1}m", hours, minutes);
        }
        return string.Format("{0}m {1}s", minutes, total % 60);
    }

    /// <summary>
    /// 时:分，如 "01:05"(不足一分钟的秒数舍去)
    /// </summary>
    public static string TimeToString5(this int seconds)
    {
        int total = Math.Max(0, seconds);
        // Hours aren't wrapped and leftover seconds are dropped, so 3725 gives "01:02".
        return string.Format("{0:D2}:{1:D2}", total / 3600, total / 60 % 60);
    }

    /// <summary>
    /// 分:秒，如 "75:09"
    /// </summary>
    public static string TimeToString6(float seconds)
    {
        int total = ToSeconds(seconds);
        // Minutes are not wrapped, so 3700 s gives "61:40".
        return string.Format("{0:D2}:{1:D2}", total / 60, total % 60);
    }

    /// <summary>
    /// 天、时、分，精确到 precision，省略前面为 0 的单位，如 "2d 5h 30m"；
    /// UseLowestPrecision 只显示最大的非 0 单位，如 "2d"、"5h"、"30m"
    /// </summary>
    public static string TimeToString7(long seconds, TimePrecision precision)
    {
        long total = Math.Max(0, seconds);
        long[] values = { total / 86400, total / 3600 % 24, total / 60 % 60 };
        string[] units = { "d", "h", "m" };

        // first skips leading zero units but stops at minutes, so a zero duration still shows "0m"
        // in the default case.
        int first = 0;
        while (first < values.Length - 1 && values[first] == 0) {
            first++;
        }
        int last;
        switch (precision) {
        case TimePrecision.Day:
            last = 0;
            break;
        case TimePrecision.Hour:
            last = 1;
            break;
        case TimePrecision.Minute:
            last = 2;
            break;
        // Any precision other than Day, Hour or Minute shows only the largest non-zero unit.
        default:
            last = first;
            break;
        }
        // When the largest non-zero unit is smaller than the precision, only the precision unit is
        // shown. So 1800 s at Hour precision gives "0h", while 93784 s (1d 2h 3m 4s) at Hour gives
        // "1d 2h".
        if (first > last) {
            first = last;
        }

        StringBuilder sb = new StringBuilder();
        for (int i = first; i <= last; ++i) {
            if (sb.Length > 0) {
                sb.Append(' ');
            }
            sb.Append(values[i]).Append(units[i]);
        }
        return sb.ToString();
    }

    /// <summary>
    /// 月-日 时:分，如 "03-15 20:00"
    /// </summary>
    public static string GetTimeFormat(long unixTime)
    {
        return TimeConverter.ConvertUnixTimeToDateTime(unixTime).ToString("MM-dd HH:mm");
    }

    /// <summary>
    /// 年-月-日 时:分，如 "2018-03-15 20:00"
    /// </summary>
    public static string GetTimeFormat1(long unixTime)
    {
        return TimeConverter.ConvertUnixTimeToDateTime(unixTime).ToString("yyyy-MM-dd HH:mm");
    }

    public static string GetTimeFormat1(this int unixTime)
    {
        return GetTimeFormat1((long)unixTime);
    }

    /// <summary>
    /// 年-月-日 时:分:秒，如 "2018-03-15 20:00:00"
    /// </summary>
    public static string TimeLongToString(this int unixTime)
    {
        return TimeConverter.ConvertUnixTimeToDateTime(unixTime).ToString("yyyy-MM-dd HH:mm:ss");
    }

    /// <summary>
    /// 年-月-日，如 "2018-03-15"
    /// </summary>
    public static string GetTimeFormat2(long unixTime)
    {
        return TimeConverter.ConvertUnixTimeToDateTime(unixTime).ToString("yyyy-MM-dd");
    }

    /// <summary>
    /// 过去了多久，如 "5m ago"、"3h ago"、"2d ago"，不足一分钟为 "just now"
    /// </summary>
    public static string FormatPassedTime(long seconds)
    {
        long total = Math.Max(0, seconds);
        // Only the largest unit reached is shown, truncated, so 7199 s gives "1h ago".
        if (total >= 86400) {
            return string.Format("{0}d ago", total / 86400);
        }
        if (total >= 3600) {
            return string.Format("{0}h ago", total / 3600);
        }
        if (total >= 60) {
            return string.Format("{0}m ago", total / 60);
        }
        return "just now";
    }

    static int ToSeconds(float seconds)
    {
        // FloorToInt rounds toward negative infinity, and Max then turns any negative duration
        // into 0.
        return Mathf.Max(0, Mathf.FloorToInt(seconds));
    }
}
