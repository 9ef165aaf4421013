/*
 * Emoji picker grid. On open start it fills the grid from the chat manager's emoji ids, reusing
 * the child items found at Awake and cloning the first one when more are needed. It turns a
 * selected id into an emoji token and raises it through SelectEmojiEvent.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ChatEmojiPanel : MonoBehaviour
{
    public UIGrid emojiGrid;
    public UIScrollView scrollView;
    ChatEmojiItem _templeteEmoji;
    List<ChatEmojiItem> _emojiItemList = new List<ChatEmojiItem>();

    OpenClosePanel _openClosePanel;

    public event Callback<string> SelectEmojiEvent;

    void Awake()
    {
        Init();
    }

    void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnOpenStart;
        }
        for (int i = 0; i < _emojiItemList.Count; i++)
        {
            var item = _emojiItemList[i];
            item.SelectEvent -= OnSelectEmoji;
        }
    }

    void Init()
    {
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnOpenStart;

        emojiGrid.GetComponentsInChildren<ChatEmojiItem>(_emojiItemList);
        // The first child is the clone template, so the grid must contain at least one
        // ChatEmojiItem at Awake.
        _templeteEmoji = _emojiItemList[0];
        for (int i = 0; i < _emojiItemList.Count; i++)
        {
            var item = _emojiItemList[i];
            item.SelectEvent += OnSelectEmoji;
        }
    }

    void OnSelectEmoji(int id)
    {
		// The builder is shared, so it is cleared before use and its string is taken at once.
		System.Text.StringBuilder sb = Global.defaultStringBuilder;
		sb.Clear();
        // For example, id 12 becomes "#12$".
        string content = sb.Append("#").Append(id).Append("$").ToString();
		if (SelectEmojiEvent != null)
        {
            SelectEmojiEvent(content);
        }
    }

    void OnOpenStart(object param)
    {
        UpdateEmoji();
    }

    void UpdateEmoji()
    {
        List<int> resIdList = Singleton<GameManager>.Instance.ChatMgr.EmojiList;
        ChatEmojiItem emoji = null;
        for (int i = 0; i < resIdList.Count; i++)
        {
            // Existing items are reused by index. Items beyond resIdList.Count are left as they
            // are.
            if (i < _emojiItemList.Count)
            {
                emoji = _emojiItemList[i];
            }
            else
            {
                emoji = Instantiate(_templeteEmoji) as ChatEmojiItem;
                emoji.transform.parent = emojiGrid.transform;
                emoji.transform.localScale = _templeteEmoji.transform.localScale;
                // Clones are subscribed and added to the list, so OnDestroy unsubscribes them as
                // well.
                emoji.SelectEvent += OnSelectEmoji;
                _emojiItemList.Add(emoji);
            }
            emoji.Init(resIdList[i]);
        }
        emojiGrid.Reposition();
        scrollView.ResetPosition();
    }
}
