/// <summary>
/// 一个进行中的定时演战：配置(LimitTimeChallengeConfig)和结束时刻(TimeManager.SystemTime 计)
/// </summary>
public class LimitTimeChallengeInfoIns
{
    private LimitTimeChallengeConfig _config;
    /// <summary>
    /// Uses the same clock as TimeManager.SystemTime and is set only in the constructor.
    /// </summary>
    private float _endTime;

    public LimitTimeChallengeInfoIns(LimitTimeChallengeConfig config, float endTime)
    {
        _config = config;
        _endTime = endTime;
    }

    public int Id
    {
        get { return _config.Id; }
    }

    public LimitTimeChallengeConfig Config
    {
        get { return _config; }
    }

    public float EndTime
    {
        get { return _endTime; }
    }

    /// <summary>剩余秒数</summary>
    public int LeftTime
    {
        get
        {
            // Truncates toward zero and floors at 0. For example, end 130 and now 100.7 give 29,
            // and any time past the end gives 0.
            float left = _endTime - Singleton<TimeManager>.Instance.SystemTime;
            return left > 0 ? (int)left : 0;
        }
    }
}
