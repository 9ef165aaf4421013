/*
 * Forwards pause and resume requests to the level manager, choosing by the inspector flags: either
 * only actors are paused, or the whole scene is paused, with isOpenPausePanel passed along with
 * the pause state.
 */
using UnityEngine;

/// <summary>
/// 场景暂停触发
/// </summary>
public class ScenePause : MonoBehaviour
{
    /// <summary>
    /// 只暂停角色，不开UI
    /// </summary>
    public bool isActorPauseOnly = false;
    /// <summary>
    /// 是否开启暂停面板
    /// </summary>
    public bool isOpenPausePanel = false;

    /// <summary>
    /// 暂停
    /// </summary>
    public void Pause()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (isActorPauseOnly)
        {
            levelMgr.ActorPause(true);
        }
        else
        {
            levelMgr.ScenePause(true, isOpenPausePanel);
        }
    }

    /// <summary>
    /// 恢复
    /// </summary>
    public void Resume()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        // The branch matches Pause, so the flags should stay the same between the two calls, or
        // Resume undoes a different kind of pause.
        if (isActorPauseOnly)
        {
            levelMgr.ActorPause(false);
        }
        else
        {
            levelMgr.ScenePause(false, isOpenPausePanel);
        }
    }
}
