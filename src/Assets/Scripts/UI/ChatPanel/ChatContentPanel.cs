/*
 * Shows chat messages in a UITable through a pool of ChatContentItem clones. UpdateChatList fills
 * the whole list at once, while NewChatMsg only queues a message. A timer calls ShowCacheNewMsg,
 * which shows one queued message once delayShow seconds have passed since the last refresh. When
 * every pooled item is in use, the oldest is moved to the end and reused, and the custom sort
 * orders the table by pool position. After each new message a short repeating timer refreshes the
 * scrollbars and keeps the view at the bottom if it was already near there.
 */
using System.Collections.Generic;
using UnityEngine;

public class ChatContentPanel : MonoBehaviour
{
    /// <summary>
    /// Each new message refreshes the scrollbars 15 times at 0.02 s intervals, about 0.3 s in all,
    /// so the value is applied again after the table repositions.
    /// </summary>
    const float UPDATE_SCROLL_BAR_INTERVAL = 0.02f;
    const int UPDATE_SCROLL_BAR_ITERATIONS = 15;
    public UIScrollView scrollView;
    public UITable table;
    public ChatContentItem templateContentItem;
    /// <summary>
    /// Compared with the scroll view's vertical bounds offset. An offset above -maxHeightOffset
    /// counts as being near the end.
    /// </summary>
    public float maxHeightOffset = 50;
    /// <summary>
    /// Minimum unscaled seconds since the last refresh before a queued message is shown. With 0,
    /// each timer tick may show one.
    /// </summary>
    public float delayShow = 0;

    /// <summary>
    /// Pool order is also display order, through SortItem. The template is always included.
    /// </summary>
    List<ChatContentItem> _contentItemList;
    /// <summary>
    /// Count of pool entries, from the front, that currently show a message.
    /// </summary>
    int _openItemCount;
    TimerEvent _updateScrollBarTimer;
    List<ChatMsg> _cacheMsgList = new List<ChatMsg>();
    bool _shouldResetScrollBarValue;
    TimerEvent _delayShowMsgTimer;
    float _lastRefreshTime = 0;
    void Awake()
    {
        if (scrollView == null || table == null || templateContentItem == null)
        {
            if (Global.DEBUG)
            {
                Debug.LogWarning("ChatContentPanel bind error");
            }
            return;
        }

        // The custom sort follows _contentItemList order, not item names, because recycling moves
        // items without renaming them.
        table.sorting = UITable.Sorting.Custom;
        table.onCustomSort = SortItem;

        InitCacheItem();
        // Drives ShowCacheNewMsg for the panel's lifetime and is cancelled in OnDestroy.
        _delayShowMsgTimer = Singleton<TimerEventMgr>.Instance.Add(0, ShowCacheNewMsg, 0, 0.01f, TimeType.Unscaled);
    }

    void OnDestroy()
    {
        if(_delayShowMsgTimer != null)
        {
            _delayShowMsgTimer.Cancel();
            _delayShowMsgTimer = null;
        }
        if(_updateScrollBarTimer != null)
        {
            _updateScrollBarTimer.Cancel();
            _updateScrollBarTimer = null;
        }
    }

    void InitCacheItem()
    {
        _contentItemList = new List<ChatContentItem>();
        _contentItemList.Add(templateContentItem);
        // Naming the template "0" makes clone names match their creation index.
        templateContentItem.name = 0.ToString();
        // Grows the pool up front to the chat manager's maximum message count.
        UpdateChatContentItemList(Singleton<GameManager>.Instance.ChatMgr.MaxMsgCount);
    }

    void UpdateChatContentItemList(int count)
    {
        Transform templeteTf = templateContentItem.transform;
        Transform tableTf = table.transform;
        // The pool only grows. For example, count 5 with 3 items clones indices 3 and 4. Every
        // item is hidden afterwards, so callers must show items again.
        for (int i = _contentItemList.Count; i < count; i++)
        {
            ChatContentItem contentItem = Instantiate(templateContentItem, templeteTf.position, templeteTf.rotation) as ChatContentItem;
            Transform contentTf = contentItem.transform;
            contentTf.parent = tableTf;
            contentTf.localScale = Vector3.one;
            contentTf.localRotation = templeteTf.localRotation;
            contentItem.name = i.ToString();
            _contentItemList.Add(contentItem);
        }
        for (int i = 0; i < _contentItemList.Count; i++)
        {
            _contentItemList[i].gameObject.SetActive(false);
        }
    }

    public void UpdateChatList(List<ChatMsg> chatMsgList)
    {
        // Queued messages are dropped because the full list replaces everything shown.
        _cacheMsgList.Clear();
        _lastRefreshTime = Time.unscaledTime;
        int listCount = chatMsgList.Count;
        UpdateChatContentItemList(listCount);
        _openItemCount = 0;
        for (int i = 0; i < listCount; i++)
        {
            ChatContentItem contentItem = _contentItemList[i];
            contentItem.ShowMsg(chatMsgList[i], false);
            _openItemCount++;
        }
        table.repositionNow = true;
        // The scroll reset goes through a timer call instead of running immediately.
        Singleton<TimerEventMgr>.Instance.Add(0, ResetStrollView,1,TimeType.Unscaled);
    }

    void ResetStrollView()
    {
        scrollView.ResetPosition();
        // 1 puts the view at the bottom when the content overflows; otherwise 0.
        scrollView.verticalScrollBar.value = scrollView.shouldMoveVertically ? 1f : 0;
    }
    public void NewChatMsg(ChatMsg chatMsg)
    {
        _cacheMsgList.Add(chatMsg);
    }

    void ShowCacheNewMsg()
    {
        if(_cacheMsgList.Count > 0 && (Time.unscaledTime - _lastRefreshTime)>=delayShow)
        {
            ShowNewMsg();
        }
    }
    void ShowNewMsg()
    {
        
        Vector4 offSet = scrollView.GetBoundsOffset(false);
        // Captured before the new item is added, so it reflects whether the user was near the end
        // before this message arrived.
        _shouldResetScrollBarValue = offSet.y > -maxHeightOffset;

        ChatMsg chatMsg = _cacheMsgList[0];
        _cacheMsgList.RemoveAt(0);
        ChatContentItem contentItem = null;
        int itemCount = _contentItemList.Count;
        // Ring reuse: if the pool [A,B,C] is fully open, it becomes [B,C,A], and A shows the new
        // message in the last position after sorting.
        if (_openItemCount < itemCount)
        {
            contentItem = _contentItemList[_openItemCount];
            _openItemCount++;
        }
        else
        {
            contentItem = _contentItemList[0];
            _contentItemList.RemoveAt(0);
            _contentItemList.Add(contentItem);
        }
        contentItem.ShowMsg(chatMsg);
        table.repositionNow = true;
        // Replaces any refresh still running, so only the latest message's timer updates the
        // scrollbars.
        CancelScrollTimer();
        _updateScrollBarTimer = Singleton<TimerEventMgr>.Instance.Add(UPDATE_SCROLL_BAR_INTERVAL, UpdateScrollBar, OnUpdateScrollBarComplete, UPDATE_SCROLL_BAR_ITERATIONS, UPDATE_SCROLL_BAR_INTERVAL, TimeType.Unscaled );
        _lastRefreshTime = Time.unscaledTime;
    }

    void UpdateScrollBar()
    {
        scrollView.UpdateScrollbars(true);
        if(_shouldResetScrollBarValue)
        {
            scrollView.verticalScrollBar.value = scrollView.shouldMoveVertically ? 1f:0;
        }
    }

    void OnUpdateScrollBarComplete()
    {
        CancelScrollTimer();
    }

    /// <summary>
    /// Does an IndexOf lookup for each comparison, so each compare is linear in the pool size.
    /// </summary>
    int SortItem(Transform a, Transform b)
    {
        int aInxed = _contentItemList.IndexOf(a.GetComponent<ChatContentItem>());
        int bInxed = _contentItemList.IndexOf(b.GetComponent<ChatContentItem>());
        return aInxed.CompareTo(bInxed);
    }

    void CancelScrollTimer()
    {
        if (_updateScrollBarTimer != null)
        {
            _updateScrollBarTimer.Cancel();
            _updateScrollBarTimer = null;
        }
    }
}
