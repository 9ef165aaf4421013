/*
 * Renders one chat message: its text, a voice duration when it is not plain text, and a background
 * colour chosen by speaker type. It then activates itself and can play a show tween. Clicking a
 * link in the label passes the URL under the last UI hit to the chat manager.
 */
using UnityEngine;

public class ChatContentItem : MonoBehaviour
{
    public UILimitWidthLabel textLab;
    public GameObject voiceObj;
    public UILabel voiceTime;
    public UISprite backSpr;
    public UIPlayTween showPlayTween;

    void Awake()
    {
        if (textLab == null || voiceObj == null || voiceTime == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ChatContentItem bind error");
            }
            return;
        }
    }

    public void ShowMsg(ChatMsg chatMsg, bool isPlayTween = true)
    {
        textLab.Text = chatMsg.Content;
        // Any content type other than Text is shown as voice, with the seconds formatted through
        // language string 5006.
        if (chatMsg.ContentType == ChatContentType.Text)
        {
            voiceObj.SetActive(false);
        }
        else
        {
            voiceObj.SetActive(true);
            voiceTime.text = string.Format(LanUtil.GetLanStr(5006), chatMsg.VoiceSecond);
        }
        // ColorConfig ids by speaker type: 23 for OtherPlayer, 61 for System, and 60 for every
        // other speaker type.
        int colorId = 0;
        if (chatMsg.SpeakerType == SpeakerType.OtherPlayer)
        {
            colorId = 23;
        }
        else if (chatMsg.SpeakerType == SpeakerType.System)
        {
            colorId = 61;
        }
        else
        {
            colorId = 60;
        }
        backSpr.color = Singleton<ColorConfig>.Instance.GetColor(colorId);

        gameObject.SetActive(true);
        if (isPlayTween && showPlayTween != null)
        {
            showPlayTween.PlayForward();
        }


    }

    public void PlayVoice()
    {
        
    }

    public void OnClickLink()
    {
        // The URL comes from the point where the last UI raycast hit, so this relies on being
        // called from a click on this label. A null or empty URL is ignored.
        string url = textLab.lab.GetUrlAtPosition(UICamera.lastHit.point);
        if (string.IsNullOrEmpty(url))
        {
            return;
        }
        Singleton<GameManager>.Instance.ChatMgr.GoLink(url);
    }      
}
