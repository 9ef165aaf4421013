/*
 * Shows or hides its game object at each level start, depending on whether levelId lies beyond the
 * last normal-difficulty level reached; it subscribes in Awake and unsubscribes in OnDestroy.
 */
using UnityEngine;

/// <summary>
/// 副本未通关检测
/// </summary>
public class UnCompleteLevel : MonoBehaviour
{
    public int levelId = 0;

    private void Awake()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent += OnLevelStart;
        }
    }

    private void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
        }
    }

    private void OnLevelStart()
    {
        // Once the object is hidden, later level starts return here, so this handler never shows
        // it again.
        if (!gameObject.activeInHierarchy)
        {
            return;
        }
        // Zero is treated as an unset id.
        if (levelId == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning(string.Format("Invalid levelId:{0}", levelId));
            }
            return;
        }
        MissionMgr missionMgr = Singleton<GameManager>.Instance.Mission;
        int lastLevelId = missionMgr.GetLastLevel(LevelDifficulty.Normal);
        // For example, a last level of 5 with levelId 6 shows the object, while levelId 5 hides
        // it.
        if (lastLevelId < levelId)
        {
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }
}
