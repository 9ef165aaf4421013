/*
 * Component whose Start forces a garbage collection and then loads LevelLoader's stored target
 * scene.
 */
using UnityEngine;

//加载新场景
public class LoadNewLevel : MonoBehaviour
{
    /// <summary>
    /// Passes false for the start event, which the Ex method already raised; the loaded event still
    /// fires for the target, sync or async.
    /// </summary>
    void Start()
    {
        MemoryManager.GCCollect();
        LevelLoader levelLoader = LevelLoader.Instance;
        if (Global.LOG)
        {
            Debug.Log("Start load new level: " + levelLoader.NewLevel);
        }

        if (levelLoader.IsAsyncLoad)
        {
            levelLoader.LoadLevelAsync(levelLoader.NewLevel, levelLoader.IsAutoActive, false);
        }
        else
        {
            levelLoader.LoadLevel(levelLoader.NewLevel, false);
        }
    }
}
