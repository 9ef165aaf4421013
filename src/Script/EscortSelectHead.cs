/*
 * Shows one selected character head. UpdateHead stores the id and redraws the icon. Clicking a
 * filled slot raises onClickHead with that id.
 */
using UnityEngine;

public class EscortSelectHead : MonoBehaviour {

    public CharacterHeadIcon headIcon;
    public UIEventTrigger btnHead;

    int _characterId;

    /// <summary>
    /// 当角色被选中后，点击角色头像会产生的回调
    /// </summary>
    public event Callback<int> onClickHead;

    public int CharacterId { get { return _characterId; } }

    void Awake()
    {
        if (headIcon == null || btnHead == null)
        {
            if (Global.DEBUG)
                Debug.LogError("EscortSelectHead component not bind!");
        }

        EventDelegate.Add(btnHead.onClick, OnClickCharacterHead);
    }
	
    /// <summary>
    /// 更新当前装配槽对应的角色信息
    /// </summary>
    /// <param name="charId"></param>
    /// <param name="stage"></param>
    /// <param name="growthLevel"></param>
    public void UpdateHead(int charId, int stage, int growthLevel)
    {
        _characterId = charId;
        headIcon.UpdateHead(charId, stage, growthLevel, true);
    }

    void OnClickCharacterHead()
    {
        // An empty slot (id 0) ignores clicks, so subscribers only ever receive a real character
        // id.
        if (_characterId == 0)
            return;

        if (onClickHead != null)
        {
            onClickHead(_characterId);
        }
    }
}
