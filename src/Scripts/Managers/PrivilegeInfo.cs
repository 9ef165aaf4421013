/// <summary>
/// 一项 VIP 特权的当前值：数值型特权是次数/数量，功能型特权大于 0 即开启
/// </summary>
public class PrivilegeInfo
{
    private int _value;
    private int _needLv; // 开启特权要求的 VIP 等级

    public PrivilegeInfo(int value, int needLv = 0)
    {
        _value = value;
        _needLv = needLv;
    }

    public int NeedLv
    {
        get { return _needLv; }
    }

    public int Value
    {
        get { return _value; }
    }

    /// <summary>数值型特权的值(次数/数量)</summary>
    public int GetFunctionValue()
    {
        return _value;
    }

    public bool IsFunctionOpen()
    {
        // HundredSweep in MissionMgr.ReqCleanLevel relies on this for function-type privileges.
        return _value > 0;
    }

    /// <summary>已是最高 VIP 等级给的值(不能再提升)</summary>
    public bool IsMaxValue()
    {
        VipMgr vipMgr = Singleton<GameManager>.Instance.VipMgr;
        // Depends only on the VIP level, not on this privilege's value.
        return vipMgr.CurVipLv >= vipMgr.VipMaxLv;
    }
}
