/// <summary>
/// 系统开启记录：目标系统(TargetSystem.systemType)的取值
/// </summary>
public static class SystemOpenLogger
{
    public static class SystemType
    {
        public const int None = 0; // 没有目标系统
    }
}
