/*
 * Shows a main-screen system button only while its system is unlocked, and opens that system's
 * panel when clicked. Awake reads the unlock state from the game manager's unlock manager and
 * subscribes to its change event, which OnDestroy removes. Change notifications matching both the
 * system type and the offset toggle the button and raise OnSystemLockStateChangeEvent.
 */
using UnityEngine;

/// <summary>
/// 主界面系统按钮
/// </summary>
public class SystemButton : MonoBehaviour
{
    public SystemType systemType;
    public CampEntranceType campEntranceType;

    private SystemItem _systemInfo;

    public event Callback OnSystemLockStateChangeEvent;

    void Awake()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        SystemUnlockMgr systemMgr = mgr.SystemUnLockMgr;
        systemMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;

        MainSceneUIManager sceneMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (sceneMgr != null && systemType != SystemType.Recharge)
        {
            // Recharge skips this lookup, so _systemInfo stays null for it; the Recharge branch of
            // OnClick never reads it.
            _systemInfo = sceneMgr.GetSystemInfo(systemType);
        }

        bool isShow = false;
        if (systemType == SystemType.Camp) {
            isShow = systemMgr.IsSystemUnlock(systemType, (int) campEntranceType);
        }
        else {
            isShow = systemMgr.IsSystemUnlock(systemType, 0);
        }

        gameObject.SetActive(isShow);
    }

    void OnDestroy()
    {
        GameManager mgr = Singleton<GameManager>.Instance;
        // The game manager may already be gone during teardown; in that case the unsubscribe is
        // skipped.
        if (mgr != null) {
            SystemUnlockMgr systemMgr = mgr.SystemUnLockMgr;
            systemMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        }
    }

    /// <summary>
    /// Camp buttons use their entrance type as the unlock offset, so each camp entrance unlocks on
    /// its own; every other system uses 0, matching the lookup in Awake.
    /// </summary>
    private int GetOffset(SystemType type) {
        if (type == SystemType.Camp) {
            return (int) campEntranceType;
        }

        return 0;
    }

    /// <summary>
    /// 系统状态修改回调
    /// </summary>
    void OnSystemUnlockStateChanged(SystemType type, bool isUnlock, int offset)
    {
        // Ignores notifications for other systems, and for other camp entrances of the same
        // system.
        if (systemType != type || GetOffset(type) != offset) {
            return;
        }

        gameObject.SetActive(isUnlock);
        if (OnSystemLockStateChangeEvent != null) {
            OnSystemLockStateChangeEvent();
        }
    }

    /// <summary>
    /// 按钮点击回调
    /// </summary>
    public void OnClick()
    {
        MainSceneUIManager sceneMgr = SceneSingleton<MainSceneUIManager>.Instance;
        if (systemType == SystemType.Recharge) {
            Singleton<AlertMgr>.Instance.OpenRechargeSoul(0, false);
        }
        else if (systemType == SystemType.Camp) {
            PanelType panelType = CampMgr.GetPanelType(campEntranceType);
            // HongBaoPanel always opens with true, ignoring _systemInfo.isExclusive.
            if (panelType == PanelType.HongBaoPanel) {
                sceneMgr.OpenPanel(panelType, true, campEntranceType);
            }
            else {
                sceneMgr.OpenPanel(panelType, _systemInfo.isExclusive, campEntranceType);
            }
        }
        else if (systemType == SystemType.NewRebatePlan) {
            sceneMgr.OpenPanel(_systemInfo.panelType, false, campEntranceType);
        }
        else if (systemType == SystemType.SoulAbility) {
            // The mission's fighting character is passed as the panel argument.
            sceneMgr.OpenPanel(_systemInfo.panelType, _systemInfo.isExclusive, Singleton<GameManager>.Instance.Mission.FightingCharacter);
        }
        else {
            sceneMgr.OpenPanel(_systemInfo.panelType, _systemInfo.isExclusive, null);
        }
    }
}
