/*
 * Shows the server announcement panel once, on the first main level where ChatMgr holds
 * announcements. LevelLoaded preloads the panel asynchronously at high priority, and LevelStart
 * opens it and sets _isShowed. After that, both handlers do nothing for the life of this
 * component.
 */
using UnityEngine;

/// <summary>
/// 控制服务器公告面板
/// </summary>
public class ServerAnnouncePanelControl : MonoBehaviour
{
    private bool _isShowed;

    private void Awake()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelLoadedEvent += LevelLoaded;
        levelMgr.LevelStartEvent += LevelStart;
    }

    void OnDestroy()
    {
        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelLoadedEvent -= LevelLoaded;
            levelMgr.LevelStartEvent -= LevelStart;
        }
    }

    private void LevelLoaded()
    {
        // Preloading leaves _isShowed alone; only opening in LevelStart sets it.
        if (!_isShowed && Singleton<LevelManager>.Instance.IsMainLevel&&
            Singleton<GameManager>.Instance.ChatMgr.ServerAnnouncement.Count > 0)
        {
            Singleton<UIManager>.Instance.LoadPanelAsync(PanelType.ServerAnnouncePanel, ResourcePriority.High);
        }
    }

    private void LevelStart()
    {
        if (!_isShowed && Singleton<LevelManager>.Instance.IsMainLevel &&
            Singleton<GameManager>.Instance.ChatMgr.ServerAnnouncement.Count > 0)
        {
            Singleton<UIManager>.Instance.OpenPanel(PanelType.ServerAnnouncePanel);
            _isShowed = true;
        }
    }
}
