using System;

/// <summary>
/// 数值工具：四舍五入（0.5 进位，远离 0），与服务器的取整一致；Mathf.RoundToInt 对 0.5 取偶数。
/// </summary>
public static class MathUtil
{
    public static int RoundToInt(float value)
    {
        return (int)Math.Round(value, MidpointRounding.AwayFromZero);
    }

    /// <summary>
    /// 保留 digits 位小数
    /// </summary>
    public static float Round(float value, int digits)
    {
        return (float)Math.Round((double)value, digits, MidpointRounding.AwayFromZero);
    }
}
