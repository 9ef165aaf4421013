/*
 * Shows the login announcement text held by LoginManager. The panel opens whenever LoginManager
 * raises its announcement event, or at level start if an announcement is already stored. It closes
 * via Close(false) when a level starts loading. Each opening refills the text list from the stored
 * announcement and then shows or hides the scroll bar.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class LoginAnnouncementPanel : MonoBehaviour
{
    public UITextList announcementText;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if (announcementText == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("LoginAnnouncementPanel bind error");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        levelMgr.LevelStartEvent += OnLevelStart;
        levelMgr.LevelStartLoadingEvent += OnLevelStartLoading;

        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        loginMgr.OnLoginAnnouncementEvent += OnLoginAnnouncement;

    }

    private void OnDestroy()
    {
        LoginManager loginMgr = Singleton<LoginManager>.Instance;
        if (loginMgr != null)
        {
            loginMgr.OnLoginAnnouncementEvent -= OnLoginAnnouncement;
        }

        LevelManager levelMgr = Singleton<LevelManager>.Instance;
        if (levelMgr != null)
        {
            levelMgr.LevelStartEvent -= OnLevelStart;
            levelMgr.LevelStartLoadingEvent -= OnLevelStartLoading;
        }
    }

    void OnLevelStart()
    {
        // At level start the panel opens only for a non-empty announcement, while the announcement
        // event at 290 opens it without any check.
        if (!string.IsNullOrEmpty(Singleton<LoginManager>.Instance.Announcement))
        {
            _openClosePanel.Open();
        }
    }

    void OnLoginAnnouncement()
    {
        _openClosePanel.Open();
    }

    void OnLevelStartLoading(string level)
    {
        _openClosePanel.Close(false);
    }

    void OnOpenStart(object param)
    {
        announcementText.Clear();
        // Each line of the announcement becomes its own list entry. For example, "A\nB" adds "A"
        // and "B", and a trailing newline adds an empty last entry.
        string[] texts = Singleton<LoginManager>.Instance.Announcement.Split('\n');
        for (int i = 0; i < texts.Length; ++i)
        {
            announcementText.Add(texts[i]);
        }
        ShowHideScrollBar();
    }

    private void ShowHideScrollBar()
    {
        UIScrollBar scrollBar = announcementText.scrollBar as UIScrollBar;
        // A barSize of exactly 1 hides the scroll bar; any other size shows it.
        if (scrollBar.barSize == 1)
        {
            scrollBar.gameObject.SetActive(false);
        }
        else
        {
            scrollBar.gameObject.SetActive(true);
        }
    }
}
