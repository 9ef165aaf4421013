/*
 * Runs the mailbox list through a UIWrapContent that recycles a fixed set of MailItem rows for any
 * number of mails. _mailList mirrors the wrap's row objects by wrap index, so OnUpdateItem can
 * bind wrap row wrapIndex to mail realIndex in MailMgr.MailInfo. MailMgr events for list changes,
 * reads and received attachments are subscribed in Awake and removed in OnDestroy, and each
 * handler returns early unless this panel is open. A read opens the mailContent panel with the
 * mail id, and received attachments are shown in RewardPanel.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(OpenClosePanel))]
public class MailPanel : MonoBehaviour
{
    public UIButton btnClose;           //关闭邮件界面
    public UIWrapContent wrapMail;      //邮件panel
    public UILabel labNomail;           //无邮件提示
    public OpenClosePanel mailContent;  //邮件内容
    public UIScrollView scrollView;     //滚动邮箱
    public UIButton btnGetAllAttch;     //一键领取附件

    private OpenClosePanel _openClosePanel;

    /// <summary>
    /// Must stay in the same order as wrapMail.ItemList, because wrapIndex values index straight
    /// into it.
    /// </summary>
    private List<MailItem> _mailList = new List<MailItem>();

    void Awake()
    {
        if (btnClose == null || wrapMail == null || scrollView == null || btnGetAllAttch == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogError("MailPanel component not bind!");
            }
        }

        wrapMail.onInitializeItem += OnUpdateItem;
        wrapMail.OnInitItemList += OnInitItemList;
        // New rows are appended at the end, which keeps this list aligned with the wrap's own
        // list.
        wrapMail.OnAddItemEvent += OnAddItem;

        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        var mgr = Singleton<GameManager>.Instance;
        mgr.MailMgr.OnUpdateMailListEvent += OnUpdateMailList;
        mgr.MailMgr.OnReadMailEvent += OnReadMail;
        mgr.MailMgr.ReceiveAttachEvent += OnReceiveAttach;

        EventDelegate.Add(btnClose.onClick, OnOpenMainPanel);
        EventDelegate.Add(btnGetAllAttch.onClick, OnGetAllAttach);
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        if (wrapMail != null)
        {
            wrapMail.onInitializeItem -= OnUpdateItem;
            wrapMail.OnInitItemList -= OnInitItemList;
            wrapMail.OnAddItemEvent -= OnAddItem;
        }
        var mgr = Singleton<GameManager>.Instance;
        if (mgr != null)
        {
            mgr.MailMgr.OnUpdateMailListEvent -= OnUpdateMailList;
            mgr.MailMgr.OnReadMailEvent -= OnReadMail;
            mgr.MailMgr.ReceiveAttachEvent -= OnReceiveAttach;
        }
    }

    void OnUpdateItem(GameObject go, int wrapIndex, int realIndex)
    {
        //非打开状态
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        var list = Singleton<GameManager>.Instance.MailMgr.MailInfo;
        // realIndex is the mail's position in MailMgr.MailInfo, and wrapIndex is the recycled row
        // that will show it.
        _mailList[wrapIndex].SetMailItem(list[realIndex].MailId);
    }

    void OnInitItemList()
    {
        _mailList.Clear();
        var list = wrapMail.ItemList;
        for (int i = 0; i < list.Count; ++i)
        {
            var tran = list[i];
            var item = tran.GetComponent<MailItem>();
            _mailList.Add(item);
        }
    }

    void OnAddItem(Transform item)
    {
        var mailItem = item.GetComponent<MailItem>();
        _mailList.Add(mailItem);
    }

    /// <summary>
    ///     更新邮件列表
    /// </summary>
    void OnUpdateMailList()
    {
        //非打开状态
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        SetAllMailList();
    }

    /// <summary>
    ///     阅读邮件
    /// </summary>
    void OnReadMail(long mailId)
    {
        //非打开状态
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // Passes the id as a boxed long, which MailContent unboxes when the content panel starts
        // opening.
        mailContent.Open(false, mailId);
    }

    /// <summary>
    /// 领取附件
    /// </summary>
    void OnReceiveAttach()
    {
        //非打开状态
        if (!_openClosePanel.IsOpened)
        {
            return;
        }
        // A received-attachment event with an empty reward list opens nothing.
        var attachList = Singleton<GameManager>.Instance.MailMgr.CurAttachRewardList;
        if (attachList.Count == 0)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("attachList is empty!");
            }
            return;
        }
        var uiMgr = Singleton<UIManager>.Instance;
        if (uiMgr.OpenPanel(PanelType.RewardPanel))
        {
            var rewardPanel = uiMgr.GetPanel(PanelType.RewardPanel);
            var reward = rewardPanel.GetComponent<RewardPanel>();
            reward.UpdateReward(attachList);
        }
    }

    void OnPanelStartOpen(object param)
    {
        SetAllMailList();
        // Each open rebuilds the list and scrolls it back to its starting position.
        scrollView.ResetPosition();
    }

    /// <summary>
    /// 设置邮箱列表
    /// </summary>
    void SetAllMailList()
    {
        var mgr = Singleton<GameManager>.Instance.MailMgr;
        var mailInfo = mgr.MailInfo;

        // The no-mail label is shown only when MailInfo is empty.
        labNomail.text = LanUtil.GetLanStr(3001);
        labNomail.gameObject.SetActive(mailInfo.Count == 0);

        // MaxIndex is the last mail index, so 5 mails give 4 and 0 mails give -1. When the count
        // is unchanged, the rows are force-refreshed so edited mails redraw; otherwise the new
        // MaxIndex is assigned.
        if (wrapMail.MaxIndex == mailInfo.Count - 1)
        {
            wrapMail.ForceUpdateItemList();
        }
        else
        {
            wrapMail.MaxIndex = mailInfo.Count - 1;
        }
        // The take-all button is enabled only while MailMgr reports some mail with attachments.
        btnGetAllAttch.isEnabled = mgr.HasAttachMail;
    }

    /// <summary>
    /// 一键领取
    /// </summary>
    void OnGetAllAttach()
    {
        ItemInfo lackItem;
        // On a FullItem result, the same tip as in MailContent names the item that could not be
        // taken.
        if (Singleton<GameManager>.Instance.MailMgr.ReqGetAllMailAttach(out lackItem) == MailMgr.GetAttachRsult.FullItem)
        {
            var config = Singleton<ConfigManager>.Instance.Item.GetConfigById(lackItem.ItemId);
            string content = string.Format(LanUtil.GetLanStr(129381), LanUtil.GetLanStr(config.ItemName));
            Singleton<AlertMgr>.Instance.OpenSimpleTips(content, null);
        }
    }

    /// <summary>
    /// 返回主界面
    /// </summary>
    public void OnOpenMainPanel()
    {
        // Closing is skipped when no MainSceneUIManager is present in the scene.
        MainSceneUIManager mMainSceneUIManager = SceneSingleton<MainSceneUIManager>.Instance;
        if (mMainSceneUIManager != null)
        {
            mMainSceneUIManager.ClosePanel(PanelType.MailPanel);
        }
    }
}
