using System;

/// <summary>
/// Buff 标记(Buff.Flag 按位组合)
/// </summary>
[Flags]
public enum BuffFlag {
    Negative = 1 << 0,  // 负面 buff，可被净化、免疫
}
