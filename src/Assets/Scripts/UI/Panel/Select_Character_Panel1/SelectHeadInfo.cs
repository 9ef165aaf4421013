/*
 * Shows one character in the selection grid and reports clicks on it. UpdateCharacterHead binds a
 * character, picks which of three head visuals to show from the manager's show type, and resets
 * the select state to UnSelect. UpdateSelectState then moves the head between UnSelect, Select and
 * Limit, either playing the select effect or updating the unlocked head's use state. Clicking the
 * button raises ChoseEvent with the bound character id.
 */
using UnityEngine;

public class SelectHeadInfo1 : MonoBehaviour
{
    public UISprite emptyHead;

    public ChipHead chipHead;

    public UnlockHead unlockHead;

    public OneTimeEffect selectEffect;

    public UIButton btnSelect;

    /// <summary>
    /// The state currently shown. UpdateSelectState compares against it to skip repeated updates.
    /// </summary>
    private SelectState _curState;

    private SelectCharacter _info;

    private CharacterInfotip _infoTip;

    public event Callback<int> ChoseEvent;

    public SelectCharacter Info
    {
        get
        {
            return this._info;
        }
    }

    public SelectState State
    {
        get
        {
            return this._curState;
        }
    }

    private void Awake()
    {
        if (null == this.emptyHead || null == this.chipHead || null == this.unlockHead || null == this.selectEffect || null == this.btnSelect) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectHeadInfo bind error");
            }
            return;
        }
        // Optional; when it is absent, no info tip is updated.
        this._infoTip = base.GetComponent<CharacterInfotip>();
        EventDelegate.Add(this.btnSelect.onClick, new EventDelegate.Callback(this.OnSelectClick));
    }

    public void UpdateCharacterHead(SelectCharacter selectCharacter)
    {
        if (null != this._infoTip) {
            this._infoTip.CharacterId = selectCharacter.CharId;
        }
        this._info = selectCharacter;
        // Resets to UnSelect so that a following UpdateSelectState call redraws from a known
        // baseline.
        this._curState = SelectState.UnSelect;
        this.ShowSelectEffect(false);
        // All three visuals are hidden first and then at most one is turned on. Show types not
        // handled below leave all three hidden.
        this.emptyHead.gameObject.SetActive(false);
        this.chipHead.gameObject.SetActive(false);
        this.unlockHead.gameObject.SetActive(false);
        SelectCharacterShowType showType = Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType;
        // In the character store, a used character shows the empty head; otherwise an unlocked
        // character shows the full head and a locked one the chip head.
        if (SelectCharacterShowType.CharacterStore == showType) {
            if (this._info.Extra.isUsed) {
                this.emptyHead.gameObject.SetActive(true);
            }
            else if (this._info.IsUnlock) {
                this.unlockHead.gameObject.SetActive(true);
                this.unlockHead.UpdateHeadInfo(this._info);
            }
            else {
                this.chipHead.gameObject.SetActive(true);
                this.chipHead.UpdateHeadInfo(this._info);
            }
        }
        else if (SelectCharacterShowType.ShowUnlockHideUsedLimit == showType) {
            if (this._info.IsUnlock && !this._info.Extra.isUsed) {
                this.unlockHead.gameObject.SetActive(true);
                this.unlockHead.UpdateHeadInfo(this._info);
            }
            else {
                this.emptyHead.gameObject.SetActive(true);
            }
        }
        else if (SelectCharacterShowType.ShowUnlockUsedHideLimit == showType || SelectCharacterShowType.ShowUnlockUsedLimit == showType) {
            if (this._info.IsUnlock) {
                this.unlockHead.gameObject.SetActive(true);
                this.unlockHead.UpdateHeadInfo(this._info);
                this.UpdateHeadInfoUseState(false);
            }
            else {
                this.emptyHead.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Locked characters have no use state. Limit takes precedence; otherwise a used character
    /// shows InTeam and an unused one shows CanUse.
    /// </summary>
    private void UpdateHeadInfoUseState(bool isLimit)
    {
        if (!this._info.IsUnlock) {
            return;
        }
        CharacterUseState state;
        if (isLimit) {
            state = CharacterUseState.Limit;
        }
        else {
            state = ((!this._info.Extra.isUsed) ? CharacterUseState.CanUse : CharacterUseState.InTeam);
        }
        this.unlockHead.UpdateUseState(state, this._info.Extra.state);
    }

    public void UpdateSelectState(SelectState newState)
    {
        if (this._curState == newState) {
            return;
        }
        if (SelectState.UnSelect == newState) {
            // Leaving Limit restores the normal use state; leaving any other state stops the
            // select effect.
            if (SelectState.Limit == this._curState) {
                this.UpdateHeadInfoUseState(false);
            }
            else {
                this.ShowSelectEffect(false);
            }
        }
        else if (SelectState.Select == newState) {
            this.ShowSelectEffect(true);
        }
        else if (SelectState.Limit == newState) {
            this.UpdateHeadInfoUseState(true);
        }
        this._curState = newState;
    }

    private void ShowSelectEffect(bool isShow)
    {
        if (isShow) {
            this.selectEffect.PlayEffect();
        }
        else {
            this.selectEffect.StopEffect();
        }
    }

    private void OnSelectClick()
    {
        if (this.ChoseEvent != null) {
            this.ChoseEvent(this._info.CharId);
        }
    }
}
