using UnityEngine;

/// <summary>
/// 游戏时间：SystemTime 为游戏启动以来的真实时间（不受暂停和 timeScale 影响，用于服务器下发的倒计时），
/// FixedTime 为战斗逻辑用的游戏时间（随 timeScale 缩放，暂停时停止），BuffFixedTime 为 Buff 计时用的游戏时间。
/// </summary>
public class TimeManager : Singleton<TimeManager>
{
    /// <summary>
    /// 物理步长（不随 timeScale 变化）
    /// </summary>
    public static float RealFixedDeltaTime {
        get { return Time.fixedDeltaTime; }
    }

    public float SystemTime {
        get { return Time.realtimeSinceStartup; }
    }

    public int SystemTimeInt {
        get { return Mathf.FloorToInt(SystemTime); }
    }

    public float FixedTime {
        get { return Time.time; }
    }

    public float BuffFixedTime {
        get { return FixedTime; }
    }
}
