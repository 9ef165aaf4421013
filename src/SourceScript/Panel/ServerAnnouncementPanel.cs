/*
 * Each time the panel opens, it refills the announcement text list from ChatMgr.ServerAnnouncement
 * and then hides the scroll bar when the text fits.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class ServerAnnouncementPanel : MonoBehaviour
{
    public UITextList serverAnnounceText;

    private OpenClosePanel _openClosePanel;

    private void Awake()
    {
        if (serverAnnounceText == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ServerAnnouncementPanel bind error");
            }
            return;
        }

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;
    }

   void OnOpenStart(object param)
    {
        // Clearing first stops repeated opens from stacking old copies of the announcements.
        serverAnnounceText.Clear();
       
        serverAnnounceText.Add(Singleton<GameManager>.Instance.ChatMgr.ServerAnnouncement);
        ShowHideScrollBar();

    }
   private void ShowHideScrollBar()
   {
       UIScrollBar scrollBar = serverAnnounceText.scrollBar as UIScrollBar;
       // A barSize of 1 means the visible area covers all the text, so the bar is hidden as there
       // is nothing to scroll.
       if(scrollBar.barSize == 1)
           scrollBar.gameObject.SetActive(false);
       else
           scrollBar.gameObject.SetActive(true);
   }
 
}
