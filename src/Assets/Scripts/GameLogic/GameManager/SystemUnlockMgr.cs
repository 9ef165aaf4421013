/*
 * Keeps, for each system, the set of unlocked entrance offsets. UpdateSystemUnlockState writes to
 * this set, IsSystemUnlock reads from it, and every real change is broadcast through the event.
 * GameStartEvent sets a flag, so only unlocks reported after start become the pending current
 * unlock, which GetCurUnlockSystem hands out once. A login that initializes data empties the table
 * and reports each removed entry as locked.
 */
using System.Collections.Generic;

/// <summary>
/// 系统解锁状态：各系统按自己的开启条件(等级、关卡、活动……)报告是否解锁(UpdateSystemUnlockState)，
/// 界面按它显示系统入口(IsSystemUnlock)并监听变化(OnSystemUnlockStateChangedEvent(系统, 是否解锁, offset))。
/// offset 区分同一系统的不同入口(活动的 CampEntranceType)，不分入口的系统用 0。
/// 开始游戏之后新解锁的系统记为当前解锁的系统，升级界面取走它来显示(GetCurUnlockSystem)。
/// 登录(重新初始化数据)时清空，已解锁的入口都通知为锁上。
/// </summary>
public class SystemUnlockMgr : GameSystem
{
    /// <summary>
    /// A type is present only with a non-empty set, because removing its last offset also removes
    /// the key.
    /// </summary>
    private Dictionary<SystemType, HashSet<int>> _unlockDic = new Dictionary<SystemType, HashSet<int>>(); // 系统 -> 已解锁的 offset
    private bool _isGameStarted = false;
    private SystemType _curUnlockSystem = SystemType.None;

    public event Callback<SystemType, bool, int> OnSystemUnlockStateChangedEvent;

    public override void Init()
    {
        // 各系统在 OnStart 里报告登录时的解锁状态，那些不算新解锁；全部 OnStart 之后才开始记录
        Singleton<GameManager>.Instance.GameStartEvent += OnGameStart;
    }

    public override void Destroy()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.GameStartEvent -= OnGameStart;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }

        _isGameStarted = false;
        _curUnlockSystem = SystemType.None;

        // The pairs are copied out and the table is cleared before any event fires. Handlers that
        // call IsSystemUnlock therefore already see everything locked, and a handler that calls
        // UpdateSystemUnlockState cannot change the dictionary while it is being enumerated.
        List<KeyValuePair<SystemType, int>> unlockedList = new List<KeyValuePair<SystemType, int>>();
        foreach (KeyValuePair<SystemType, HashSet<int>> pair in _unlockDic)
        {
            foreach (int offset in pair.Value)
            {
                unlockedList.Add(new KeyValuePair<SystemType, int>(pair.Key, offset));
            }
        }
        _unlockDic.Clear();

        if (OnSystemUnlockStateChangedEvent != null)
        {
            for (int i = 0; i < unlockedList.Count; i++)
            {
                OnSystemUnlockStateChangedEvent(unlockedList[i].Key, false, unlockedList[i].Value);
            }
        }
    }

    private void OnGameStart(bool isInit)
    {
        _isGameStarted = true;
    }

    /// <summary>系统(的 offset 入口)是否已解锁</summary>
    public bool IsSystemUnlock(SystemType type, int offset = 0)
    {
        HashSet<int> offsets;
        return _unlockDic.TryGetValue(type, out offsets) && offsets.Contains(offset);
    }

    /// <summary>更新系统(的 offset 入口)的解锁状态，有变化时发出 OnSystemUnlockStateChangedEvent</summary>
    public void UpdateSystemUnlockState(SystemType type, bool isUnlock, int offset = 0)
    {
        // A repeated report of the same state returns here with no event. This also guarantees the
        // else branch below runs only when the offset is present, so offsets is non-null there.
        if (IsSystemUnlock(type, offset) == isUnlock)
        {
            return;
        }

        HashSet<int> offsets;
        _unlockDic.TryGetValue(type, out offsets);
        if (isUnlock)
        {
            if (offsets == null)
            {
                offsets = new HashSet<int>();
                _unlockDic.Add(type, offsets);
            }
            offsets.Add(offset);

            // Only the latest unlock is kept: unlocking A and then B before GetCurUnlockSystem is
            // called leaves B.
            if (_isGameStarted)
            {
                _curUnlockSystem = type;
            }
        }
        else
        {
            offsets.Remove(offset);
            if (offsets.Count == 0)
            {
                _unlockDic.Remove(type);
                // The pending unlock is cleared only when the whole type is gone, not when one of
                // several offsets is locked.
                if (_curUnlockSystem == type)
                {
                    _curUnlockSystem = SystemType.None;
                }
            }
        }

        if (OnSystemUnlockStateChangedEvent != null)
        {
            OnSystemUnlockStateChangedEvent(type, isUnlock, offset);
        }
    }

    /// <summary>取走开始游戏后最近新解锁的系统(还没显示过的)，没有返回 SystemType.None</summary>
    public SystemType GetCurUnlockSystem()
    {
        SystemType type = _curUnlockSystem;
        _curUnlockSystem = SystemType.None;
        return type;
    }
}
