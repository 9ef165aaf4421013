/*
 * Holds battle settings on a singleton: a floor factor for damage, the control mode, and the
 * auto-battle switch.
 */
using UnityEngine;

/// <summary>
/// 战斗设置：最小伤害系数(伤害减免后至少保留的比例，检视面板中配置)、玩家的操作模式、是否自动战斗。
/// </summary>
public class BattleConfigManager : Singleton<BattleConfigManager>
{
    public event Callback<bool> AutoBattleEnabledEvent;

    public float minDamageFactor = 0.1f;

    private ControllMode _controllMode = ControllMode.Manual;
    private bool _isAutoBattleEnabled;

    public ControllMode ControllMode
    {
        get { return _controllMode; }
        set { _controllMode = value; }
    }

    public bool IsAutoBattleEnabled
    {
        get { return _isAutoBattleEnabled; }
        set
        {
            // Assigning the current value does nothing, so AutoBattleEnabledEvent fires only on a
            // real change; ControllMode has no such event.
            if (_isAutoBattleEnabled == value)
            {
                return;
            }
            _isAutoBattleEnabled = value;
            if (AutoBattleEnabledEvent != null)
            {
                AutoBattleEnabledEvent(_isAutoBattleEnabled);
            }
        }
    }
}
