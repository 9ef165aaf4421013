/*
 * Keeps the client's copy of the mailbox and turns server replies into local changes and UI
 * events. Init hooks three protocol replies. The mail-list reply replaces the cached list and
 * re-sorts it. The read reply marks one mail. The attachment reply strips attachments from the
 * listed mails and stores the items received. Requests go out through ReqReadMail and the two
 * attachment requests, which first check locally that no non-currency attachment would exceed the
 * bag limit and send nothing if one would. Local state changes only when a reply arrives, and
 * OnLogout empties both lists.
 */
using System.Collections.Generic;

/// <summary>
/// 邮件系统：邮箱里的邮件(服务器在开始游戏时和邮箱变化时发来整个列表)，阅读邮件，领取一封或全部邮件的附件。
/// 附件领取后从邮件上去掉；领到的道具和货币由服务器另行同步(道具、玩家属性)。登出时清空。
/// </summary>
public class MailMgr : GameSystem
{
    public enum GetAttachRsult
    {
        Success,
        NoAttach,       // 没有可领取的附件
        FullItem,       // 道具超出数量上限
    }

    private List<MailInfo> _mailInfo = new List<MailInfo>();
    /// <summary>
    /// Each attachment reply replaces this list, so it holds only the items from the most recent
    /// claim.
    /// </summary>
    private List<ItemInfo> _curAttachRewardList = new List<ItemInfo>(); // 最近一次领到的附件

    public event Callback OnUpdateMailListEvent;
    public event Callback<long> OnReadMailEvent;
    public event Callback ReceiveAttachEvent;

    public List<MailInfo> MailInfo { get { return _mailInfo; } }
    public List<ItemInfo> CurAttachRewardList { get { return _curAttachRewardList; } }

    /// <summary>是否有带附件的邮件</summary>
    public bool HasAttachMail
    {
        get
        {
            for (int i = 0; i < _mailInfo.Count; i++)
            {
                // Returns true as soon as any mail still has attachments; claimed mails have their
                // attachment list emptied by OnResGetMailAttachMsg.
                if (_mailInfo[i].GetAttachInfo().Count > 0)
                {
                    return true;
                }
            }
            return false;
        }
    }

    public override void Init()
    {
        Protocol protocol = Singleton<UnityNetWork>.Instance.Protocol;
        protocol.OnResMailListMessage += OnResMailListMsg;
        protocol.OnResReadMailMessage += OnResReadMailMsg;
        protocol.OnResGetMailAttachMessage += OnResGetMailAttachMsg;
    }

    public override void Destroy()
    {
        UnityNetWork network = Singleton<UnityNetWork>.Instance;
        // The network singleton may already be gone when systems are destroyed, so unsubscribing
        // is skipped in that case.
        if (network != null)
        {
            Protocol protocol = network.Protocol;
            protocol.OnResMailListMessage -= OnResMailListMsg;
            protocol.OnResReadMailMessage -= OnResReadMailMsg;
            protocol.OnResGetMailAttachMessage -= OnResGetMailAttachMsg;
        }
    }

    public override void OnStart(bool isInit)
    {
        // Only the initial start marks the mail system as unlocked.
        if (!isInit)
        {
            return;
        }
        Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Mail, true);
    }

    public override void OnLogout()
    {
        _mailInfo.Clear();
        _curAttachRewardList.Clear();
    }

    private void OnResMailListMsg(Message message)
    {
        ResMailListMessage msg = message as ResMailListMessage;
        // The server's list replaces the cached one, and SortMail orders it by descending
        // SendTime, so a mail sent at 200 comes before one sent at 100. List.Sort is not stable,
        // so mails with equal SendTime may appear in any order.
        _mailInfo = msg.GetMailInfo();
        // 新邮件在前
        _mailInfo.Sort(SortMail);
        if (OnUpdateMailListEvent != null)
        {
            OnUpdateMailListEvent();
        }
    }

    private void OnResReadMailMsg(Message message)
    {
        ResReadMailMessage msg = message as ResReadMailMessage;
        MailInfo info = GetMailInfoById(msg.MailId);
        // A reply for a mail that is not in the cached list is ignored and raises no event.
        if (info == null)
        {
            return;
        }
        info.Status = 1;
        if (OnReadMailEvent != null)
        {
            OnReadMailEvent(msg.MailId);
        }
        if (OnUpdateMailListEvent != null)
        {
            OnUpdateMailListEvent();
        }
    }

    private void OnResGetMailAttachMsg(Message message)
    {
        ResGetMailAttachMessage msg = message as ResGetMailAttachMessage;
        List<long> mailIdList = msg.GetMailId();
        for (int i = 0; i < mailIdList.Count; i++)
        {
            MailInfo info = GetMailInfoById(mailIdList[i]);
            if (info != null)
            {
                info.Status = 1;
                // Clearing the attachment list is what removes the mail from HasAttachMail and
                // from later claim-all requests.
                info.GetAttachInfo().Clear();
            }
        }
        _curAttachRewardList = msg.GetAttachInfo();
        if (ReceiveAttachEvent != null)
        {
            ReceiveAttachEvent();
        }
        if (OnUpdateMailListEvent != null)
        {
            OnUpdateMailListEvent();
        }
    }

    public MailInfo GetMailInfoById(long mailId)
    {
        for (int i = 0; i < _mailInfo.Count; i++)
        {
            if (_mailInfo[i].MailId == mailId)
            {
                return _mailInfo[i];
            }
        }
        return null;
    }

    public void ReqReadMail(long mailId)
    {
        ReqReadMailMessage msg = new ReqReadMailMessage();
        msg.MailId = mailId;
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
    }

    /// <summary>领取一封邮件的附件；道具会超出上限时不领，lackItem 为那个道具</summary>
    public GetAttachRsult ReqGetMailAttach(long mailId, out ItemInfo lackItem)
    {
        lackItem = null;
        MailInfo info = GetMailInfoById(mailId);
        // Unknown mail ids and mails without attachments both give NoAttach, and nothing is sent.
        if (info == null || info.GetAttachInfo().Count == 0)
        {
            return GetAttachRsult.NoAttach;
        }
        List<MailInfo> mailList = new List<MailInfo>();
        mailList.Add(info);
        return ReqGetAttach(mailList, out lackItem);
    }

    /// <summary>一键领取所有邮件的附件</summary>
    public GetAttachRsult ReqGetAllMailAttach(out ItemInfo lackItem)
    {
        lackItem = null;
        List<MailInfo> mailList = new List<MailInfo>();
        for (int i = 0; i < _mailInfo.Count; i++)
        {
            if (_mailInfo[i].GetAttachInfo().Count > 0)
            {
                mailList.Add(_mailInfo[i]);
            }
        }
        if (mailList.Count == 0)
        {
            return GetAttachRsult.NoAttach;
        }
        return ReqGetAttach(mailList, out lackItem);
    }

    private GetAttachRsult ReqGetAttach(List<MailInfo> mailList, out ItemInfo lackItem)
    {
        lackItem = null;
        ItemMgr itemMgr = Singleton<GameManager>.Instance.ItemMgr;
        ReqGetMailAttachMessage msg = new ReqGetMailAttachMessage();
        for (int i = 0; i < mailList.Count; i++)
        {
            List<ItemInfo> attachList = mailList[i].GetAttachInfo();
            for (int j = 0; j < attachList.Count; j++)
            {
                // Each attachment is checked on its own. The first one that would exceed the limit
                // is returned in lackItem and the whole request is dropped, so no mail in the list
                // is claimed.
                ItemInfo attach = attachList[j];
                // 货币(id 小于 1000)没有背包上限
                if (attach.ItemId >= 1000 && itemMgr.IsExceedMaxCount(attach.ItemId, attach.ItemCount))
                {
                    lackItem = attach;
                    return GetAttachRsult.FullItem;
                }
            }
            // A mail's id is added only after all of its attachments have passed the check.
            msg.GetMailId().Add(mailList[i].MailId);
        }
        Singleton<UnityNetWork>.Instance.SendMessage(msg);
        return GetAttachRsult.Success;
    }

    /// <summary>系统邮件的主题、发件人、内容是多语言 id(数字)，要查表</summary>
    public static bool IsNeedParse(MailInfo info)
    {
        int id;
        // Any subject that parses as an int is treated as a text id to look up.
        return int.TryParse(info.Subject, out id);
    }

    public static int ParseInt(string str)
    {
        int value;
        // TryParse leaves value at 0 when the string is not a valid int, so non-numeric input
        // returns 0.
        int.TryParse(str, out value);
        return value;
    }

    private static int SortMail(MailInfo left, MailInfo right)
    {
        return right.SendTime.CompareTo(left.SendTime);
    }
}
