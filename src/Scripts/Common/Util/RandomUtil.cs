/// <summary>
/// 随机数工具（使用 UnityEngine.Random）。
/// </summary>
public static class RandomUtil
{
    /// <summary>
    /// 随机百分数，[1, 100]，与百分比概率比较：RandomInt() &lt;= rate 的概率为 rate%
    /// </summary>
    public static int RandomInt()
    {
        return UnityEngine.Random.Range(1, 101);
    }

    /// <summary>
    /// [0, 1) 间的随机小数
    /// </summary>
    public static float Random()
    {
        return UnityEngine.Random.value;
    }
}
