/*
 * Drives the unlock section of the character panel. When the panel opens with a character id, or
 * when a still-locked character is selected in the character list while the panel is open, it
 * shows the piece item needed to unlock that character, and it enables the unlock button only once
 * the collected pieces reach 100%. It keeps one current character id, and every handler checks
 * that id so events about other characters are ignored. Piece-count changes from the main player
 * re-run the same refresh. An Unlock change for the current character hides the piece icon and the
 * shortage sprite and disables the button. Pressing the button sends an unlock request for the
 * current id.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))] public class LockCharacterInfo : MonoBehaviour
{
    //解锁需要的碎片图标
    public ItemIconInfo pieceItem;
    //碎片不足提示
    public UISprite lockStatus;
    //解锁按钮，选中该武将未解锁时才显示
    public UIButton unlockBtn;

    /// <summary>
    /// The panel component on the same object. It stays null if Awake stops early, which is why
    /// OnDestroy checks it before unsubscribing.
    /// </summary>
    private OpenClosePanel _openClosePanel;

    //当前选中武将Id
    private int _curCharId;
    
    private void Awake()
    {
        // If any bound widget is missing, setup stops before any subscription, so the section
        // never reacts. Removing a handler that was never added is harmless, so OnDestroy can
        // still unsubscribe the game manager events.
        if (pieceItem == null || lockStatus == null || unlockBtn == null)
        {
            if (Global.DEBUG)
                Debug.LogWarning("lock charcterInfo part has null ");
            return;
        }
        _openClosePanel = GetComponent<OpenClosePanel>();
        _openClosePanel.OnOpenStartEvent += OnPanelStartOpen;

        GameManager gameManager = Singleton<GameManager>.Instance;
        gameManager.SelectCharacterMgr.SelectCharacterChangedEvent += OnSelectCharacter;
        gameManager.MainPlayer.OnCharacterPieceCountChangedEvent += UpdatePieceInfo;
        gameManager.MainPlayer.OnCharacterInfoChangedEvent += UpdateNoticeInfo;
        EventDelegate.Add(unlockBtn.onClick, OnUnlock);
    }

    private void OnDestroy()
    {
        if (_openClosePanel != null)
        {
            _openClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
        }
        GameManager gameManager = Singleton<GameManager>.Instance;
        if (gameManager != null)
        {
            gameManager.SelectCharacterMgr.SelectCharacterChangedEvent -= OnSelectCharacter;
            gameManager.MainPlayer.OnCharacterPieceCountChangedEvent -= UpdatePieceInfo;
            gameManager.MainPlayer.OnCharacterInfoChangedEvent -= UpdateNoticeInfo;
        }
    }

    private void OnPanelStartOpen(object param)
    {
        if (param == null)
        {
            return;
        }
        // Convert.ToInt32 accepts a boxed int or a numeric string. A null parameter returns above
        // and leaves the previous id and widgets untouched.
        int charId = System.Convert.ToInt32(param);
        _curCharId = charId;
        UpdatePieceInfo(charId);
    }

    private void UpdateNoticeInfo(Character character, CharacterChangedType type)
    {
        // Only an Unlock change for the character on show matters. Other characters and other
        // change types leave the widgets alone.
        if (character.Info.CharId != _curCharId || type != CharacterChangedType.Unlock)
        {
            return;
        }
        pieceItem.gameObject.SetActive(false);
        lockStatus.gameObject.SetActive(false);
        unlockBtn.isEnabled = false;
    }

    private void OnSelectCharacter(int charId, SelectState state)
    {
        // Selections count only while this panel is open, the select manager is in character-list
        // mode, and the state is Select.
        if (!_openClosePanel.IsOpened
            || Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType != SelectCharacterShowType.CharacterList 
            || state != SelectState.Select)
        {
            return;
        }

        _curCharId = charId;
        var character = Singleton<GameManager>.Instance.MainPlayer.GetCharacterById(charId);
        // _curCharId follows every accepted selection, but the widgets are refreshed only for a
        // locked character.
        if (!character.IsUnlocked)
        {
            UpdatePieceInfo(charId);
        }
    }

    private void OnUnlock()
    {
        Singleton<GameManager>.Instance.MainPlayer.ReqUnlockCharacter(_curCharId);
    }

    public void UpdatePieceInfo(int charId)
    {
        // This method is also the piece-count-changed handler, so counts for any character other
        // than the current one are skipped here.
        if (_curCharId != charId)
        {
            return;
        }

        CharacterConfig config = Singleton<ConfigManager>.Instance.Character.GetConfigById(charId);
        // With no config for the id, the widgets keep whatever they showed before.
        if (config == null)
        {
            return;
        }
        pieceItem.gameObject.SetActive(true);
        pieceItem.SetItemEx(config.PiecesId, config.PiecesCount, 0);

        // The percent is compared with 1.0. For example, 0.6 shows the shortage sprite and
        // disables the button, while 1.0 or more hides the sprite and enables the button.
        float collectPercent = MainPlayer.GetCollectedPiecesPercent(_curCharId);
        lockStatus.gameObject.SetActive(collectPercent < 1.0f);
        unlockBtn.isEnabled = collectPercent >= 1.0f;
    }
}
