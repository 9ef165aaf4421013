/*
 * One emoji button. Init looks up the emoji resource for an id and sets the atlas and sprite, and
 * a click raises SelectEvent with that id.
 */
using UnityEngine;

public class ChatEmojiItem : MonoBehaviour
{
    public UISprite emojiIcon;

    UIButton _btnEmoji;
    int _id;

    public event Callback<int> SelectEvent;

    void Awake()
    {
        if (emojiIcon == null && Global.DEBUG)
        {
            Debug.LogError("ChatEmojiItem component not bind!");
        }
        _btnEmoji = emojiIcon.GetComponent<UIButton>();
        EventDelegate.Add(_btnEmoji.onClick, Select);
    }

    public void Init(int id)
    {
        ResourceConfig resCfg;
        var res  = ResourceConfig.GetResource(ResourceConfig.ResourceType.Emoji, id, out resCfg);
        // For an unknown id, the previous id and sprite stay in place.
        if (res == null)
        {
            return;
        }
        this._id = id;
        emojiIcon.atlas = resCfg.IconAtlas;
        _btnEmoji.normalSprite = res.iconSprite;
    }

	void Select()
    {
        if (SelectEvent != null)
        {
            SelectEvent(_id);
        }
    }
	

}
