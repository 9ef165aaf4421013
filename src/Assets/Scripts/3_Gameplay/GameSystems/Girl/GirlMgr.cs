/*
 * Game system for the girl feature. A fresh login clears its lists. A fresh start re-checks the
 * unlock and raises OnInitGirlInfoEvent so listeners can set up. Mission progress drives the
 * unlock: each level-record change compares Mission's latest normal-difficulty level id with the
 * setting's NeedLevel. Once NeedLevel is reached, the system is flagged unlocked with
 * SystemUnLockMgr and the check stops. The Mission subscription is made in the constructor and
 * removed in Destroy, so GameManager and its Mission must already exist when this object is built.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 食灵(情人)管理：结识的食灵、她们的时装，系统开启，快速约会的奖励。
/// 数据由服务器下发；没有下发之前都为空。
/// </summary>
public sealed class GirlMgr : GameSystem
{
    /// <summary>
    /// 与食灵的交互
    /// </summary>
    public enum InteractType
    {
        Love,
    }

    private Dictionary<int, GirlEntity> _girlDic = new Dictionary<int, GirlEntity>();   // 已结识的食灵
    private List<int> _metGirlIdList = new List<int>();                                 // 已结识的食灵ID
    private List<MopReward> _fastDatingRewardList = new List<MopReward>();              // 快速约会奖励
    private List<int> _fastHasDatingRewardGirlIdList = new List<int>();                 // 快速约会有奖励的食灵ID(与奖励一一对应)
    private bool _isSystemUnlock;                                                       // 系统是否开启

    public GirlMgr()
    {
        SubscribeEvent();
    }

    public event Callback OnInitGirlInfoEvent;
    public event Callback<InteractType, int> OnInteractEvent;
    public event Callback<int, int> OnActivateNewFashionEvent;

    public override void Destroy()
    {
        UnsubscribeEvent();
    }

    private void SubscribeEvent()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.Mission.OnLevelRecordChangedEvent += OnLevelRecordChanged;
    }

    private void UnsubscribeEvent()
    {
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.Mission.OnLevelRecordChangedEvent -= OnLevelRecordChanged;
        }
    }

    public override void OnLogin(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // When isInit is false the cached data is kept as it is.
        _girlDic.Clear();
        _metGirlIdList.Clear();
        _fastDatingRewardList.Clear();
        _fastHasDatingRewardGirlIdList.Clear();
    }

    public override void OnStart(bool isInit)
    {
        if (!isInit)
        {
            return;
        }
        // Reset before the check so that each start works out the unlock again from current
        // progress instead of keeping the earlier value.
        _isSystemUnlock = false;
        OnLevelRecordChanged();
        // 开始游戏时的食灵信息(服务器没有下发结识的食灵)：辅助技能按它计算等级
        if (OnInitGirlInfoEvent != null)
        {
            OnInitGirlInfoEvent();
        }
    }

    #region 食灵信息

    public List<int> MetGirlIdList
    {
        get
        {
            return _metGirlIdList;
        }
    }

    /// <summary>
    /// Returns null for an unknown id and logs a warning only when Global.DEBUG is on.
    /// </summary>
    public GirlEntity GetGirlInfoById(int girlId)
    {
        GirlEntity girlEntity;
        _girlDic.TryGetValue(girlId, out girlEntity);
        if (girlEntity == null && Global.DEBUG)
        {
            Debug.LogWarning(string.Format("Failed to find girl info: {0}", girlId));
        }
        return girlEntity;
    }

    #endregion

    #region 快速约会

    public List<MopReward> FastDatingRewardList
    {
        get
        {
            return _fastDatingRewardList;
        }
    }

    public List<int> FastHasDatingRewardGirlIdList
    {
        get
        {
            return _fastHasDatingRewardGirlIdList;
        }
    }

    #endregion

    #region 系统开启

    public bool IsSystemUnlock
    {
        get
        {
            return _isSystemUnlock;
        }
    }

    private void OnLevelRecordChanged()
    {
        // Once unlocked the check is skipped, so SystemUnLockMgr is told at most once until the
        // next fresh start resets the flag.
        if (!_isSystemUnlock)
        {
            GameManager gameMgr = Singleton<GameManager>.Instance;
            // 1:食灵系统的开启设置
            GirlSetting setting = Singleton<ConfigManager>.Instance.GirlSetting.GetConfigById(1);
            if (setting == null)
            {
                // A missing setting leaves the system locked, with no log.
                return;
            }
            int lastEasyStageId = gameMgr.Mission.GetLastLevelDifficultId(LevelDifficulty.Normal);
            // Example: with NeedLevel 1010, a latest level id of 1009 keeps the system locked and
            // 1010 unlocks it.
            if (lastEasyStageId >= setting.NeedLevel)
            {
                _isSystemUnlock = true;
                gameMgr.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Girls, true);
            }
        }
    }

    #endregion
}
