/*
 * Shows this object only while at least one of the Reactor, DeathPower or SoulResonance systems is
 * unlocked, checking once in Start and rechecking on each unlock-state change from the unlock
 * manager.
 */
using UnityEngine;

/// <summary>
/// 特殊功能开启的临时处理
/// </summary>
public class DevelopTeam : MonoBehaviour
{
    void Start()
    {
        SystemUnlockMgr systemUnlockMgr = GameManager.Instance.SystemUnLockMgr;
        bool isAnyOneOpen = systemUnlockMgr.IsSystemUnlock(SystemType.Reactor, 0)
                            || systemUnlockMgr.IsSystemUnlock(SystemType.DeathPower, 0)
                            || systemUnlockMgr.IsSystemUnlock(SystemType.SoulResonance, 0);
        gameObject.SetActive(isAnyOneOpen);
        // Subscribed after the initial SetActive, so later changes still reach this handler while
        // the object is inactive; OnDestroy removes it.
        systemUnlockMgr.OnSystemUnlockStateChangedEvent += OnSystemUnlockStateChanged;
    }

    void OnDestroy()
    {
        GameManager gameManager = GameManager.Instance;
        // The manager may already be gone during teardown, so unsubscribing is skipped then.
        if (gameManager != null)
        {
            gameManager.SystemUnLockMgr.OnSystemUnlockStateChangedEvent -= OnSystemUnlockStateChanged;
        }
    }

    private void OnSystemUnlockStateChanged(SystemType type, bool isUnlock, int offset)
    {
        if (type != SystemType.DeathPower
            && type != SystemType.Reactor
            && type != SystemType.SoulResonance)
        {
            return;
        }

        if (isUnlock)
        {
            gameObject.SetActive(true);
        }
        else
        {
            // Locking one system may leave another still unlocked, so all three are rechecked
            // rather than simply hiding.
            SystemUnlockMgr systemUnlockMgr = GameManager.Instance.SystemUnLockMgr;
            gameObject.SetActive(systemUnlockMgr.IsSystemUnlock(SystemType.Reactor, 0) 
                                 || systemUnlockMgr.IsSystemUnlock(SystemType.DeathPower, 0)
                                 || systemUnlockMgr.IsSystemUnlock(SystemType.SoulResonance, 0));
        }
    }
}
