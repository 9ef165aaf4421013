/*
 * A single row of the mail list. SetMailItem fills it from the MailInfo of the given id and picks
 * at most one attachment to show as an icon. Clicking the row asks MailMgr to read the mail;
 * MailPanel opens the content view on MailMgr's read event.
 */
using UnityEngine;

public class MailItem : MonoBehaviour
{
    public UILabel labTitle;

    public UILabel labSender;

    public UILabel labTime;

    public ItemIconInfo attachIcon;

    public UISprite newMail;

    public UISprite viewMail;

    public UIButton btnBack;

    /// <summary>
    /// Stays 0 until SetMailItem runs, and a click on a row still at 0 sends no read request.
    /// </summary>
    private long _mailId;

    public long MailId { get { return _mailId; } }

    void Awake()
    {
        if (labTitle == null || labSender == null || labTime == null || attachIcon == null
        || newMail == null || viewMail == null || btnBack == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MailItem component not bind!");
            }
        }
        EventDelegate.Add(btnBack.onClick, OnReadMail);
    }

    void OnReadMail()
    {
        if (_mailId != 0)
        {
            Singleton<GameManager>.Instance.MailMgr.ReqReadMail(_mailId);
        }
    }

    public void SetMailItem(long mailId)
    {
        _mailId = mailId;
        MailInfo info = Singleton<GameManager>.Instance.MailMgr.GetMailInfoById(mailId);
        var needParse = MailMgr.IsNeedParse(info);
        labTitle.text = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(info.Subject)) : info.Subject;
        labSender.text = needParse ? LanUtil.GetLanStr(MailMgr.ParseInt(info.SenderName)) : info.SenderName;
        labTime.text = StringBuilderExtension.GetTimeFormat2(info.SendTime);

        var attachList = info.GetAttachInfo();

        int itemLevel = 0;

        int showValidity = 0;

        // The shown attachment is picked as the first id of 1000 or more, else the first id 4,
        // else the first attachment. Attachments [2, 4, 1500] pick 1500, [2, 4] pick 4, and [2, 3]
        // pick 2.
        if (attachList.Count != 0)
        {
            // 优先武器
            for (int i = 0; i < attachList.Count; i++)
            {
                var attachInfo = attachList[i];
                int itemId = attachInfo.ItemId;
                if (itemId >= 1000)
                {
                    itemLevel = itemId;
                    showValidity = attachInfo.Validity;
                    break;
                }
            }

            if (itemLevel == 0)
            {
                // 优先钻石
                for (int i = 0; i < attachList.Count; i++)
                {
                    var attachInfo = attachList[i];
                    int itemId = attachInfo.ItemId;
                    if (itemId == 4)
                    {
                        itemLevel = itemId;
                        showValidity = attachInfo.Validity;
                        break;
                    }
                }
            }

            // 其次随便拿第一个
            if (itemLevel == 0)
            {
                var attachInfo = attachList[0];
                itemLevel = attachInfo.ItemId;
                showValidity = attachInfo.Validity;
            }
        }

        // Status 0 with no attachment icon shows the new-mail sprite, and a nonzero status with no
        // icon shows the viewed sprite. When an attachment is picked, both sprites are hidden and
        // the icon replaces them.
        bool hasAttach = info.Status == 0 && itemLevel == 0;
        
        newMail.gameObject.SetActive(hasAttach);
        viewMail.gameObject.SetActive(info.Status != 0 && itemLevel == 0);
        attachIcon.gameObject.SetActive(itemLevel != 0);

        // 显示额外附件(装备/钻石)
        if (itemLevel != 0)
        {
            // The count argument is passed as 0; only the picked id and its validity are shown.
            attachIcon.SetItemEx(itemLevel, 0,showValidity);
        }
    }

    /// <summary>
    /// Returns itemId itself when it appears in the IdList of icon config 1, and 0 otherwise.
    /// </summary>
    int GetConfigId(int itemId)
    {
        var config = Singleton<ConfigManager>.Instance.IconConfig.GetConfigById(1);
        var list = config.IdList;
        for (int i = 0; i < list.Length; ++i)
        {
            var id = list[i].id;
            if (id == itemId)
            {
                return id;
            }
        }
        return 0;
    }
}
