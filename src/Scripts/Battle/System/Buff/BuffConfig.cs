/// <summary>
/// 被动技能一个等级里要加的 buff：id、等级、延迟(秒)
/// </summary>
public struct BuffConfig {
    public int id;
    public int level;
    public float delay;

    /// <summary>
    /// Stores id, level and delay exactly as passed, with no validation or defaults.
    /// </summary>
    public BuffConfig( int id, int level, float delay ) {
        this.id = id;
        this.level = level;
        this.delay = delay;
    }
}
