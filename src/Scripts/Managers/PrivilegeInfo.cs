/// <summary>
/// 一项 VIP 特权的当前值：数值型特权是次数/数量，功能型特权大于 0 即开启
/// </summary>
public class PrivilegeInfo
{
    private int _value;

    public PrivilegeInfo(int value)
    {
        _value = value;
    }

    public int Value
    {
        get { return _value; }
    }

    public bool IsFunctionOpen()
    {
        return _value > 0;
    }
}
