/*
 * Renders chat text with inline emoji. InitLabel replaces each "#id$" whose id parses and passes
 * ChatMgr.IsValidEmojiId with one full-width space, and records the id and the space's index in
 * the built text. UpdateEmojiSprites then measures the text before each space with NGUIText and
 * places a square UISprite, sized to the font, over it. Sprites come from GetEmojiSprite, are
 * reused across calls, and surplus ones are deactivated.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// 带表情的 label：InitLabel 的内容里 "#表情id$"(见 ChatEmojiPanel)换成一个字宽的空位，
/// 空位上摆一个表情图(UISprite 子节点，图集和图名来自 Emoji 资源配置)；无效的表情 id 原样显示。
/// </summary>
[RequireComponent(typeof(UILabel))]
public class UILabelEmoji : MonoBehaviour
{
    private const char EMOJI_START = '#';
    private const char EMOJI_END = '$';
    private const string EMOJI_SPACE = "\u3000";

    private UILabel _label;
    private List<UISprite> _emojiSpriteList = new List<UISprite>();
    private List<int> _emojiIdList = new List<int>();
    private List<int> _emojiIndexList = new List<int>();       //表情在显示文本中的位置
    private StringBuilder _sb = new StringBuilder();

    public void InitLabel(string content)
    {
        if (_label == null)
        {
            _label = GetComponent<UILabel>();
        }
        _emojiIdList.Clear();
        _emojiIndexList.Clear();
        _sb.Length = 0;
        int i = 0;
        while (i < content.Length)
        {
            // end is the first '$' after the '#'. In "#12#5$" the first '#' fails to parse "12#5"
            // and is copied as text, and "#5$" then becomes an emoji.
            int end = content[i] == EMOJI_START ? content.IndexOf(EMOJI_END, i + 1) : -1;
            int id;
            if (end > i + 1 && int.TryParse(content.Substring(i + 1, end - i - 1), out id) && ChatMgr.IsValidEmojiId(id))
            {
                _emojiIdList.Add(id);
                // The index is taken before the append, so it points at the space itself in the
                // final text.
                _emojiIndexList.Add(_sb.Length);
                _sb.Append(EMOJI_SPACE);
                i = end + 1;
            }
            else
            {
                _sb.Append(content[i]);
                ++i;
            }
        }
        string text = _sb.ToString();
        _label.text = text;
        UpdateEmojiSprites(text);
    }

    private void UpdateEmojiSprites(string text)
    {
        _label.UpdateNGUIText();
        float lineHeight = NGUIText.fontSize + NGUIText.spacingY;
        int count = _emojiIdList.Count;
        for (int i = 0; i < count; ++i)
        {
            UISprite sprite = GetEmojiSprite(i);
            ResourceConfig resCfg;
            ResourceConfig.Resource res = ResourceConfig.GetResource(ResourceConfig.ResourceType.Emoji, _emojiIdList[i], out resCfg);
            if (res != null)
            {
                sprite.atlas = resCfg.IconAtlas;
                sprite.spriteName = res.iconSprite;
            }
            //空位所在行和行内的位置(从 label 左上角算)
            string prefix = text.Substring(0, _emojiIndexList[i]);
            int lineStart = prefix.LastIndexOf('\n') + 1;
            float x = NGUIText.CalculatePrintedSize(prefix.Substring(lineStart)).x;
            // The line index comes from the printed height of everything before the current line.
            // A 20 px font with 4 px spacing that prints 44 px high gives (44 + 4) / 24 = 2
            // preceding lines.
            int line = lineStart > 0 ? Mathf.RoundToInt((NGUIText.CalculatePrintedSize(prefix.Substring(0, lineStart - 1)).y + NGUIText.spacingY) / lineHeight) : 0;
            sprite.width = sprite.height = NGUIText.fontSize;
            // The position is offset by half the label's width and height, taking the label centre
            // as origin, and by half the font size so the sprite is centred on the space.
            sprite.transform.localPosition = new Vector3(x + NGUIText.fontSize * 0.5f - _label.width * 0.5f,
                _label.height * 0.5f - line * lineHeight - NGUIText.fontSize * 0.5f, 0f);
            sprite.gameObject.SetActive(true);
        }
        for (int i = count; i < _emojiSpriteList.Count; ++i)
        {
            _emojiSpriteList[i].gameObject.SetActive(false);
        }
    }

    private UISprite GetEmojiSprite(int index)
    {
        if (index < _emojiSpriteList.Count)
        {
            return _emojiSpriteList[index];
        }
        GameObject go = new GameObject("emoji" + index);
        go.transform.parent = transform;
        go.transform.localScale = Vector3.one;
        UISprite sprite = go.AddComponent<UISprite>();
        sprite.depth = _label.depth + 1;
        _emojiSpriteList.Add(sprite);
        return sprite;
    }
}
