// Stand-in for the game server's mail: each player's mailbox, filled by the operators (GameServer.PutMail), sent
// whole at game start and when a mail arrives; reading marks a mail read, taking its attachments gives them
// (currencies as the player's attributes) and takes them off the mail, so they are given once.
using System;
using System.Collections.Generic;

public partial class GameServerConnection
{
    private bool HandleMail(Message message)
    {
        if (message is ReqReadMailMessage)
        {
            long mailId = ((ReqReadMailMessage)message).MailId;
            if (_state.ReadMail(_player.playerId, mailId))
            {
                ResReadMailMessage reply = new ResReadMailMessage();
                reply.MailId = mailId;
                Send(reply);
            }
            return true;
        }
        if (message is ReqGetMailAttachMessage)
        {
            ResGetMailAttachMessage reply = new ResGetMailAttachMessage();
            foreach (long mailId in ((ReqGetMailAttachMessage)message).GetMailId())
            {
                List<ItemInfo> attachments = _state.TakeMailAttachments(_player.playerId, mailId);
                if (attachments.Count == 0)
                {
                    continue;
                }
                foreach (ItemInfo attachment in attachments)
                {
                    GiveAttachment(attachment);
                }
                reply.GetMailId().Add(mailId);
                reply.GetAttachInfo().AddRange(attachments);
            }
            Send(reply);
            return true;
        }
        return false;
    }

    // a currency's item id is the player attribute it adds to, as the client counts them (ItemUtil); other items go into the bag
    private void GiveAttachment(ItemInfo attachment)
    {
        PlayerAttributeType type = (PlayerAttributeType)attachment.ItemId;
        if (attachment.ItemId == 10)
        {
            type = PlayerAttributeType.ChargeSoul;
        }
        else if (attachment.ItemId == 20)
        {
            type = PlayerAttributeType.IchigoCurrency;
        }
        else if (attachment.ItemId >= 10)
        {
            GiveItems(new List<ItemInfo> { attachment }); // an item: into the bag
            return;
        }
        ChangeAttribute(type, _player.GetAttribute(type) + attachment.ItemCount);
    }

    /// <summary>Sends the player his whole mailbox.</summary>
    public void SendMailbox()
    {
        ResMailListMessage mailbox = new ResMailListMessage();
        mailbox.SetMailInfo(_state.GetMailbox(_player.playerId));
        Send(mailbox);
    }
}

public partial class GameServerState
{
    private Dictionary<long, List<MailInfo>> _mailboxes = new Dictionary<long, List<MailInfo>>(); // by player id
    private long _nextMailId = 1;

    private List<MailInfo> Mailbox(long playerId)
    {
        List<MailInfo> mailbox;
        if (!_mailboxes.TryGetValue(playerId, out mailbox))
        {
            mailbox = new List<MailInfo>();
            _mailboxes.Add(playerId, mailbox);
        }
        return mailbox;
    }

    private MailInfo FindMail(long playerId, long mailId)
    {
        return Mailbox(playerId).Find(mail => mail.MailId == mailId);
    }

    /// <summary>Puts a new (unread) mail in the player's box; its id.</summary>
    public long PutMail(long playerId, string subject, string senderName, string content, List<ItemInfo> attachments)
    {
        lock (_lock)
        {
            MailInfo mail = new MailInfo();
            mail.MailId = _nextMailId++;
            mail.Subject = subject;
            mail.SenderName = senderName;
            mail.Content = content;
            mail.SendTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
            mail.SetAttachInfo(new List<ItemInfo>(attachments));
            Mailbox(playerId).Add(mail);
            return mail.MailId;
        }
    }

    /// <summary>A copy of the player's mails, as they stand now.</summary>
    public List<MailInfo> GetMailbox(long playerId)
    {
        lock (_lock)
        {
            List<MailInfo> copies = new List<MailInfo>();
            foreach (MailInfo mail in Mailbox(playerId))
            {
                MailInfo copy = new MailInfo();
                copy.MailId = mail.MailId;
                copy.Subject = mail.Subject;
                copy.SenderName = mail.SenderName;
                copy.Content = mail.Content;
                copy.SetMailParams(new List<string>(mail.GetMailParams()));
                copy.SendTime = mail.SendTime;
                copy.Status = mail.Status;
                copy.SetAttachInfo(new List<ItemInfo>(mail.GetAttachInfo()));
                copies.Add(copy);
            }
            return copies;
        }
    }

    /// <summary>Marks the mail read; false when the player has no such mail.</summary>
    public bool ReadMail(long playerId, long mailId)
    {
        lock (_lock)
        {
            MailInfo mail = FindMail(playerId, mailId);
            if (mail == null)
            {
                return false;
            }
            mail.Status = 1;
            return true;
        }
    }

    /// <summary>Takes the mail's attachments off it (none when taken before or no such mail).</summary>
    public List<ItemInfo> TakeMailAttachments(long playerId, long mailId)
    {
        lock (_lock)
        {
            MailInfo mail = FindMail(playerId, mailId);
            if (mail == null)
            {
                return new List<ItemInfo>();
            }
            List<ItemInfo> attachments = mail.GetAttachInfo();
            mail.SetAttachInfo(new List<ItemInfo>());
            mail.Status = 1;
            return attachments;
        }
    }
}
