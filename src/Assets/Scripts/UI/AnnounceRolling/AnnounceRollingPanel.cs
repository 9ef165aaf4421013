/*
 * Runs rolling announcements through an open/close panel. A new announcement from the chat manager
 * opens the panel if it is closed and allowed to open. Opening feeds the next announcement into
 * the rolling title. Each finished roll pulls another one, and the panel closes once
 * GetRollingAnnouncement returns null.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class AnnounceRollingPanel : MonoBehaviour
{
    public RollingTitle rollingTitle;
    OpenClosePanel _openClosePanel;

    void Awake()
    {
        // Without a bound title no events are subscribed, so the panel never reacts to
        // announcements.
        if (rollingTitle == null)
        {
            if(Global.DEBUG)
            {
                Debug.LogWarning("AnnounceRollingPanel bind error");
            }
            return;
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
        GameManager gameMgr = Singleton<GameManager>.Instance; 
        gameMgr.ChatMgr.OnNewRollingAnnouncementEvent += OnNewRollingAnnouncement;
        rollingTitle.OnFinishRolling += OnFinishRolling;
    }

    void OnDestroy()
    {
        var gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.ChatMgr.OnNewRollingAnnouncementEvent -= OnNewRollingAnnouncement;
        }
    }

    void OnOpenStart(System.Object param)
    {
        ShowNewMsg();
    }

    void OnNewRollingAnnouncement()
    {
        // While the panel is open, the finish-roll callback already pulls the next announcement,
        // so nothing else is needed here.
        if (_openClosePanel.IsOpened || !_openClosePanel.IsValidToOpen)
        {
            return;
        }
        _openClosePanel.Open();
    }

    void OnFinishRolling()
    {
        ShowNewMsg();
    }

    void ShowNewMsg()
    {
        var rollingAnnouncement = Singleton<GameManager>.Instance.ChatMgr.GetRollingAnnouncement();
        if (rollingAnnouncement == null)
        {
            _openClosePanel.Close();
        }
        else
        {
            rollingTitle.Add(rollingAnnouncement.Content);
        }
    }

}
