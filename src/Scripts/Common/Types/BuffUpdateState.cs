/// <summary>
/// 全局BUFF最近一次的变化：变化后的 buff，以及变化前的等级和强化(万分比)；新加的 buff 变化前等级为 0。
/// </summary>
public struct BuffUpdateState
{
    public BuffInfo buff;
    public int oldLevel;
    public int oldEnhance;
}
