/*
 * Lets a level pick its win and lose conditions in the inspector. In Awake it forces defaults when
 * no win or no lose condition is chosen, folds the chosen flags into one LevelFinishType mask, and
 * registers itself with LevelFinishManager, which can query that mask. Destroying the component
 * clears the registration.
 */
using System;

using UnityEngine;


public class LevelFinishConditions : MonoBehaviour
{
    /// <summary>
    /// 击杀最终决战Boss获胜
    /// </summary>
    public bool isKillFinalBossWin = true;

    /// <summary>
    /// 击杀所有Boss获胜
    /// </summary>
    public bool isKillAllBossWin;

    /// <summary>
    /// 消灭所有敌怪获胜
    /// </summary>
    public bool isClearEnemyGroupWin;

    /// <summary>
    /// 用于判定消灭所有敌怪（击杀敌人组）获胜的必要条件，
    /// 如果isClearEnemyGroupWin开启，必须设置该number在1或者1以上
    /// </summary>
    public Int32 requiredEnemyGroup;

    /// <summary>
    /// 达到击杀量获胜
    /// </summary>
    public bool isReachKillCountWin;

    /// <summary>
    /// 用于判定达到击杀量获胜的必要条件，
    /// 如果isReachKillCountWin开启，必须设置该number在1或者1以上
    /// </summary>
    public Int32 requiredKillCount = 1;

    /// <summary>
    /// 死过指定时间后，存活到指定时间获胜
    /// </summary>
    public bool isAdhereToCertainTimeWin;

    /// <summary>
    /// 死过指定时间后，存活到指定时间获胜,用于判定必要条件
    /// </summary>
    public Single adhereTime;

    /// <summary>
    /// 规定时间内没有完成任务会失败
    /// </summary>
    public bool isTimeOutLose = true;

    /// <summary>
    /// 主出击人物死亡会失败
    /// </summary>
    public bool isMainPlayerDeadLose = true;

    /// <summary>
    /// 所有出击人物死亡会失败
    /// </summary>
    public bool isAllPlayerDeadLose;

    /// <summary>
    /// Bit mask of every enabled win and lose condition, built once in Awake; later changes to the
    /// public flags do not update it.
    /// </summary>
    private LevelFinishType _levelFinishType;

    private void Awake()
    {
        // These fallbacks run before InitLevelFinishType so the forced flags end up in the mask.
        if (!isKillFinalBossWin && !isKillAllBossWin && !isClearEnemyGroupWin && !isReachKillCountWin && !isAdhereToCertainTimeWin)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("No win condition selected!");
            }
            // default to kill final boss
            isKillFinalBossWin = true;
        }

        // With no lose flag set, both time-out and main-player death are turned on, while
        // all-player death stays off.
        if (!isTimeOutLose && !isMainPlayerDeadLose && !isAllPlayerDeadLose)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("No lose condition selected!");
            }
            isTimeOutLose = true;
            isMainPlayerDeadLose = true;
        }

        InitLevelFinishType();
        // Registration comes after the mask is built, so any query made after it sees the finished
        // mask.
        Singleton<LevelFinishManager>.Instance.SetFinishCondition(this);
    }

    private void OnDestroy()
    {
        // The manager may already be gone during teardown, hence the null check before clearing
        // the registration.
        LevelFinishManager finishManager = Singleton<LevelFinishManager>.Instance;
        if (finishManager != null)
        {
            finishManager.SetFinishCondition(null);
        }
    }

    private void InitLevelFinishType()
    {
        // Starts from zero so the mask holds exactly the bits of the flags that are enabled.
        _levelFinishType = 0;
        if (isKillFinalBossWin)
        {
            _levelFinishType |= LevelFinishType.KillFinalBoss;
        }
        if (isKillAllBossWin)
        {
            _levelFinishType |= LevelFinishType.KillAllBoss;
        }
        if (isClearEnemyGroupWin)
        {
            _levelFinishType |= LevelFinishType.ClearEnemyGroup;
        }
        if (isReachKillCountWin)
        {
            _levelFinishType |= LevelFinishType.ReachKillCount;
        }
        if (isAdhereToCertainTimeWin)
        {
            _levelFinishType |= LevelFinishType.AdhereToCertainTime;
        }
        if (isTimeOutLose)
        {
            _levelFinishType |= LevelFinishType.TimeOut;
        }
        if (isMainPlayerDeadLose)
        {
            _levelFinishType |= LevelFinishType.MainPlayerDead;
        }
        if (isAllPlayerDeadLose)
        {
            _levelFinishType |= LevelFinishType.AllPlayerDead;
        }
    }

    public Boolean IsIncludeLevelWinCondition(LevelFinishType winType)
    {
        // True if the mask shares any bit with winType: a combined argument returns true when at
        // least one of its types is enabled, and 0 always returns false.
        return (_levelFinishType & winType) != 0;
    }
}
