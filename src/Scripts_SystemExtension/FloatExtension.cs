/// <summary>
/// float 扩展：四舍五入取整(0.5 进位，见 MathUtil.RoundToInt)
/// </summary>
public static class FloatExtension
{
    public static int RoundToInt(this float value)
    {
        return MathUtil.RoundToInt(value);
    }
}
