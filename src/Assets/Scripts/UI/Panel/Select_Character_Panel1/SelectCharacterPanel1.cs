/*
 * Drives a character-selection panel: a scrolling grid of head items, one per entry in the
 * selection manager's character list, plus a set of guide heads and a button that makes the
 * selected character the fighting one. The grid is built from its first child on the first open.
 * Each open then refreshes every head from the manager, centers the view and updates the fight
 * button. Clicks on any head come back through SelectCharacter, which asks the manager to change
 * the selection. The manager's change events then update the heads, but only while the panel is
 * open, since each open refreshes everything anyway. Closing clears the highlight on the heads and
 * confirms the selection with the manager.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectCharacterPanel1 : MonoBehaviour
{
    /// <summary>
    /// Exactly two toggles are expected: index 0 switches to sorting by id and index 1 to sorting
    /// by fight ability. Awake gives up if the count differs.
    /// </summary>
    public UIToggle[] sortingModeToggle;

    public UIScrollView scrollView;

    public Transform boardRoot;

    public UIGridSpec headGrid;

    public List<GuildSelectHeadInfo> guildSelectHeadList;

    public UIButton selectFightingBtn;

    public UILabel labelFightState;

    private OpenClosePanel _openClose;

    /// <summary>
    /// Local position of the board captured in Awake and restored before each centering, so the
    /// scroll view always starts from the same offset.
    /// </summary>
    private Vector3 _boardInitalPostion;

    /// <summary>
    /// First child of the head grid, used as the first head item and cloned for all the others.
    /// </summary>
    private SelectHeadInfo1 _templateHeadItem;

    /// <summary>
    /// Head items in grid order. Entry i shows CharacterList entry i, so a re-sort in the manager
    /// is shown by reassigning data to the same objects rather than moving them.
    /// </summary>
    private List<SelectHeadInfo1> _headItemList = new List<SelectHeadInfo1>();

    /// <summary>
    /// Set once the head list is built on the first open, so the grid is created only once.
    /// </summary>
    private bool _isInit;

    private void Awake()
    {
        // Every failed check below returns before any event is subscribed, which leaves the panel
        // unwired.
        if (this.sortingModeToggle.Length != 2) {
            if (Global.DEBUG) {
                Debug.LogError("Sorting mode toggle count is invalid!");
            }
            return;
        }
        for (int i = 0; i < this.sortingModeToggle.Length; i++) {
            if (null == this.sortingModeToggle[i]) {
                if (Global.DEBUG) {
                    Debug.LogWarning("Sorting mode toggle reference is null!");
                }
                return;
            }
        }
        if (null == this.scrollView || null == this.boardRoot || null == this.headGrid || null == this.guildSelectHeadList || null == this.labelFightState) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectCharacterPanel bind error!");
            }
            return;
        }
        for (int i = 0; i < this.guildSelectHeadList.Count; i++) {
            this.guildSelectHeadList[i].ChoseEvent += new Callback<int>( this.SelectCharacter);
        }
        // Requires an OpenClosePanel on the same object; its open and close events drive all
        // refreshing.
        this._openClose = base.GetComponent<OpenClosePanel>();
        this._openClose.OnOpenStartEvent += new Callback<object>(this.OnPanelStartOpen);
        this._openClose.OnOpenFinishedEvent += new Callback(this.OnPanelFinishedOpen);
        this._openClose.OnCloseStartEvent += new Callback(this.OnPanelStartClose);
        SelectCharacterMgr selectCharacterMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        selectCharacterMgr.InitSelectCharacterListEvent += new Callback(this.OnInitSelectCharacterList);
        selectCharacterMgr.SelectCharacterInfoChangedEvent += new Callback<SelectCharacter>(this.OnSelectCharacterInfoChanged);
        selectCharacterMgr.SelectCharacterChangedEvent += new Callback<int, SelectState>(this.OnSelectCharacterChanged);
        selectCharacterMgr.ExceedMultiSelectLimitChangedEvent += new Callback(this.OnExceedMultiSelectLimitChanged);
        Singleton<GameManager>.Instance.Mission.OnFightingCharacterChangedEvent += new Callback<int>(this.OnFightingCharacterChanged);
        EventDelegate.Add(this.sortingModeToggle[0].onChange, new EventDelegate.Callback(this.OnChangeSortingModeToId));
        EventDelegate.Add(this.sortingModeToggle[1].onChange, new EventDelegate.Callback(this.OnChangeSortingModeToFightAbility));
        EventDelegate.Add(this.selectFightingBtn.onClick, new EventDelegate.Callback(this.OnSelectFightCharacter));
        this._boardInitalPostion = this.boardRoot.localPosition;
    }

    private void InitSelectCharacterInfoList()
    {
        Transform transform = this.headGrid.transform;
        // The grid must already hold the template item as its first child.
        if (transform.childCount == 0) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectCharacterPanel grid should contains at least 1 item!");
            }
            return;
        }
        this._templateHeadItem = transform.GetChild(0).GetComponent<SelectHeadInfo1>();
        if (null == this._templateHeadItem) {
            if (Global.DEBUG) {
                Debug.LogWarning("SelectHeaditem should contains SelectHeadInfo component!");
            }
            return;
        }
        // Requires at least one character, because entry 0 is read without a check to fill the
        // template.
        List<SelectCharacter> characterList = Singleton<GameManager>.Instance.SelectCharacterMgr.CharacterList;
        int count = characterList.Count;
        Transform transform2 = this._templateHeadItem.transform;
        this._templateHeadItem.ChoseEvent += new Callback<int>( this.SelectCharacter);
        this._headItemList.Add(this._templateHeadItem);
        this._templateHeadItem.name = "0";
        this._templateHeadItem.UpdateCharacterHead(characterList[0]);
        for (int i = 1; i < count; i++) {
            // Clones are created at the template's world pose and then reparented. Assigning the
            // parent keeps the world transform, so local scale and rotation are reset afterwards
            // to match the template inside the grid.
            SelectHeadInfo1 selectHeadInfo = UnityEngine.Object.Instantiate<SelectHeadInfo1>(this._templateHeadItem, transform2.position, transform2.rotation);
            Transform transform3 = selectHeadInfo.transform;
            transform3.parent = transform;
            transform3.localScale = Vector3.one;
            transform3.localRotation = transform2.localRotation;
            selectHeadInfo.name = i.ToString();
            selectHeadInfo.UpdateCharacterHead(characterList[i]);
            selectHeadInfo.ChoseEvent += new Callback<int>( this.SelectCharacter);
            this._headItemList.Add(selectHeadInfo);
        }
        // Lays out the children once, after all clones exist.
        this.headGrid.Reposition();
    }

    private void OnDestroy()
    {
        for (int i = 0; i < this._headItemList.Count; i++) {
            this._headItemList[i].ChoseEvent -= new Callback<int>( this.SelectCharacter);
        }
        for (int i = 0; i < this.guildSelectHeadList.Count; i++) {
            this.guildSelectHeadList[i].ChoseEvent -= new Callback<int>( this.SelectCharacter);
        }
        // Guarded because Awake may have returned before fetching the component.
        if (null != this._openClose) {
            this._openClose.OnOpenStartEvent -= new Callback<object>(this.OnPanelStartOpen);
            this._openClose.OnOpenFinishedEvent -= new Callback(this.OnPanelFinishedOpen);
        }
        GameManager inst = Singleton<GameManager>.Instance;
        // Unsubscribing from the managers is skipped when the GameManager instance is null.
        if (null != inst) {
            SelectCharacterMgr instance = inst.SelectCharacterMgr;
            instance.InitSelectCharacterListEvent -= new Callback(this.OnInitSelectCharacterList);
            instance.SelectCharacterInfoChangedEvent -= new Callback<SelectCharacter>(this.OnSelectCharacterInfoChanged);
            instance.SelectCharacterChangedEvent -= new Callback<int, SelectState>(this.OnSelectCharacterChanged);
            instance.ExceedMultiSelectLimitChangedEvent -= new Callback(this.OnExceedMultiSelectLimitChanged);
            inst.Mission.OnFightingCharacterChangedEvent -= new Callback<int>(this.OnFightingCharacterChanged);
        }
    }

    private void OnPanelStartOpen(object param)
    {
        if (!this._isInit) {
            this.InitSelectCharacterInfoList();
            this._isInit = true;
        }
        SelectCharacterMgr selectCharacterMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        // Enables the toggle at the index equal to the current sorting mode's integer value, so
        // the mode values must stay within the two toggles.
        this.sortingModeToggle[(int)selectCharacterMgr.CurSortingMode].enabled = true;
        this.UpdateSelectCharacterInfoList();
        // Centering runs after the refresh so that it reads the heads' current data.
        this.CenterOnSelectedCharacter();
        this.UpdateFightState(selectCharacterMgr.Selected);
    }

    private void OnPanelStartClose()
    {
        // Resets the highlighted heads locally, then lets the manager commit what was chosen.
        this.ClearSelectState();
        Singleton<GameManager>.Instance.SelectCharacterMgr.ConfirmSelection();
    }

    private void OnPanelFinishedOpen()
    {
        // While the forced guide panel is open, the view is recentered on the guide character.
        // This overrides the centering done when opening started.
        if (Singleton<UIManager>.Instance.IsPanelOpend(PanelType.ForceGuidePanel)) {
            int guideCharacterIndex = this.GetGuideCharacterIndex();
            this.scrollView.CenterOn(this._headItemList[guideCharacterIndex].transform, true);
        }
    }

    private void OnInitSelectCharacterList()
    {
        // Skipped while closed, because OnPanelStartOpen does the same refresh and centering on
        // the next open.
        if (!this._openClose.IsOpened) {
            return;
        }
        this.UpdateSelectCharacterInfoList();
        this.CenterOnSelectedCharacter();
    }

    /// <summary>
    /// Linear search over the heads by character id. Returns the head index, or -1 with a debug
    /// warning when no head shows that id.
    /// </summary>
    private int GetSelectCharacterInfoIndex(int charId)
    {
        int count = this._headItemList.Count;
        for (int i = 0; i < count; i++) {
            SelectHeadInfo1 selectHeadInfo = this._headItemList[i];
            if (selectHeadInfo.Info.CharId == charId) {
                return i;
            }
        }
        if (Global.DEBUG) {
            Debug.LogWarning(string.Format("Invalid select character: {0}!", charId));
        }
        return -1;
    }

    private void OnSelectCharacterInfoChanged(SelectCharacter selectCharacter)
    {
        if (!this._openClose.IsOpened) {
            return;
        }
        int selectCharacterInfoIndex = this.GetSelectCharacterInfoIndex(selectCharacter.CharId);
        if (-1 != selectCharacterInfoIndex) {
            this._headItemList[selectCharacterInfoIndex].UpdateCharacterHead(selectCharacter);
        }
    }

    private void OnSelectCharacterChanged(int charId, SelectState state)
    {
        if (!this._openClose.IsOpened) {
            return;
        }
        int selectCharacterInfoIndex = this.GetSelectCharacterInfoIndex(charId);
        if (-1 != selectCharacterInfoIndex) {
            this._headItemList[selectCharacterInfoIndex].UpdateSelectState(state);
        }
        // Only a new selection updates the fight button; an unselection leaves it as it is.
        if (SelectState.Select == state) {
            this.UpdateFightState(charId);
        }
    }

    private void OnExceedMultiSelectLimitChanged()
    {
        if (!this._openClose.IsOpened) {
            return;
        }
        // Re-applies each head's own stored state. UpdateSelectState ignores a state that has not
        // changed, so only heads whose shown state differs get redrawn.
        int count = this._headItemList.Count;
        for (int i = 0; i < count; i++) {
            SelectHeadInfo1 selectHeadInfo = this._headItemList[i];
            selectHeadInfo.UpdateSelectState(selectHeadInfo.Info.State);
        }
    }

    private void UpdateSelectCharacterInfoList()
    {
        SelectCharacterMgr selectCharacterMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        List<SelectCharacter> characterList = selectCharacterMgr.CharacterList;
        // The character setting with id 1 maps character ids to guide head slots.
        CharacterSetting configById = Singleton<ConfigManager>.Instance.CharacterSetting.GetConfigById(1);
        int count = this._headItemList.Count;
        for (int i = 0; i < count; i++) {
            SelectHeadInfo1 selectHeadInfo = this._headItemList[i];
            // Requires CharacterList to hold at least as many entries as there are heads.
            SelectCharacter selectCharacter = characterList[i];
            selectHeadInfo.UpdateCharacterHead(selectCharacter);
            // UpdateCharacterHead has just reset the head to UnSelect, so this applies the
            // character's state from that baseline.
            selectHeadInfo.UpdateSelectState(selectCharacter.State);
            int guideCharacterIndex = configById.GetGuideCharacterIndex(characterList[i].CharId);
            // A character with a guide slot also fills the matching guide head, which is given
            // this head's transform. Slots beyond the guide list are ignored.
            if (-1 != guideCharacterIndex && guideCharacterIndex < this.guildSelectHeadList.Count) {
                this.guildSelectHeadList[guideCharacterIndex].UpdateCharacterHead(characterList[i], this._headItemList[i].transform);
            }
        }
    }

    private void CenterOnSelectedCharacter()
    {
        this.boardRoot.localPosition = this._boardInitalPostion;
        int index = this.GetSelectCharacterIndex();
        this.scrollView.CenterOn(this._headItemList[index].transform, true);
    }

    /// <summary>
    /// Takes the first guide head with a nonzero CharId and returns the grid index of that
    /// character. Returns 0 when no guide head is set or when its character is not in the grid.
    /// </summary>
    private int GetGuideCharacterIndex()
    {
        int num = 0;
        for (int i = 0; i < this.guildSelectHeadList.Count; i++) {
            int charId = this.guildSelectHeadList[i].CharId;
            if (0 != charId) {
                num = charId;
                break;
            }
        }
        int selectCharacterInfoIndex = this.GetSelectCharacterInfoIndex(num);
        return (-1 != selectCharacterInfoIndex) ? selectCharacterInfoIndex : 0;
    }

    /// <summary>
    /// Returns the smallest grid index among the selected characters, or 0 when nothing is
    /// selected. For example, if the selected ids sit at heads 5 and 2, the minimum search starting
    /// from int.MaxValue yields 2.
    /// </summary>
    private int GetSelectCharacterIndex()
    {
        List<int> selectedList = Singleton<GameManager>.Instance.SelectCharacterMgr.SelectedList;
        int num = 0;
        if (selectedList.Count > 0) {
            num = 2147483647;
            int num2 = 0;
            for (int i = 0; i < selectedList.Count; i++) {
                num2 = this.GetSelectCharacterInfoIndex(selectedList[i]);
                if (num > num2) {
                    num = num2;
                }
            }
        }
        return num;
    }

    private void ClearSelectState()
    {
        int count = this._headItemList.Count;
        for (int i = 0; i < count; i++) {
            SelectHeadInfo1 selectHeadInfo = this._headItemList[i];
            // Only heads showing Select are reset; heads in Limit keep their state.
            if (SelectState.Select == selectHeadInfo.State) {
                selectHeadInfo.UpdateSelectState(SelectState.UnSelect);
            }
        }
    }

    /// <summary>
    /// Ignores ids that have no head and ids the manager reports as unselectable. In single-select
    /// mode, clicking the selected character does nothing; clicking another one first unselects the
    /// current selection (when Selected is not -1) and then selects the new one. In multi-select
    /// mode a click toggles the character, but a new selection is refused while the manager reports
    /// the limit as exceeded.
    /// </summary>
    private void SelectCharacter(int charId)
    {
        SelectCharacterMgr selectCharacterMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
        if (this.GetSelectCharacterInfoIndex(charId) == -1 || !selectCharacterMgr.IsCharacterSelectable(charId)) {
            return;
        }
        if (selectCharacterMgr.IsSingleSelect) {
            if (!selectCharacterMgr.IsCharacterSelected(charId)) {
                int selected = selectCharacterMgr.Selected;
                if (-1 != selected) {
                    selectCharacterMgr.UnselectCharacter(selected);
                }
                selectCharacterMgr.SelectCharacter(charId);
            }
        }
        else if (selectCharacterMgr.IsCharacterSelected(charId)) {
            selectCharacterMgr.UnselectCharacter(charId);
        }
        else if (!selectCharacterMgr.IsExceedMultiSelectLimit) {
            selectCharacterMgr.SelectCharacter(charId);
        }
    }

    public void OnClose()
    {
        this._openClose.Close(false);
    }

    private void OnChangeSortingModeToId()
    {
        // onChange fires when a toggle turns off as well as on; only a toggle turning on changes
        // the mode.
        if (!UIToggle.current.value) {
            return;
        }
        Singleton<GameManager>.Instance.SelectCharacterMgr.CurSortingMode = SelectCharacterMgr.SortingMode.Id;
    }

    private void OnChangeSortingModeToFightAbility()
    {
        if (!UIToggle.current.value) {
            return;
        }
        Singleton<GameManager>.Instance.SelectCharacterMgr.CurSortingMode = SelectCharacterMgr.SortingMode.FightAbility;
    }

    private void OnFightingCharacterChanged(int fightingCharacterId)
    {
        if (!this._openClose.IsOpened) {
            return;
        }
        // Re-evaluates the button against the current selection. The new fighting id passed in is
        // not needed, because UpdateFightState reads Mission.FightingCharacter itself.
        this.UpdateFightState(Singleton<GameManager>.Instance.SelectCharacterMgr.Selected);
    }

    /// <summary>
    /// Only the CharacterStore show type has the fight button. There the button is enabled when the
    /// selected character is unlocked and is not already fighting, and the label picks one of two
    /// texts depending on whether it is already fighting. In every other show type the button is
    /// hidden.
    /// </summary>
    private void UpdateFightState(int selectCharacter)
    {
        GameManager instance = Singleton<GameManager>.Instance;
        SelectCharacterShowType showType = instance.SelectCharacterMgr.ShowType;
        if (SelectCharacterShowType.CharacterStore == showType) {
            this.selectFightingBtn.gameObject.SetActive(true);
            bool flag = instance.Mission.FightingCharacter == selectCharacter;
            bool flag2 = instance.MainPlayer.IsCharacterUnlocked(selectCharacter);
            this.selectFightingBtn.isEnabled = (!flag && flag2);
            this.labelFightState.text = ((!flag) ? LanUtil.GetLanStr(132093) : LanUtil.GetLanStr(132094));
        }
        else {
            this.selectFightingBtn.gameObject.SetActive(false);
        }
    }

    private void OnSelectFightCharacter()
    {
        // Asks for confirmation first; the answer arrives in OnConfirmSelectFightCharacter.
        Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(LanUtil.GetLanStr(129368), new Callback<bool>( this.OnConfirmSelectFightCharacter), null, null, true);
    }

    private void OnConfirmSelectFightCharacter(bool yesOrNo)
    {
        if (!yesOrNo) {
            return;
        }
        GameManager instance = Singleton<GameManager>.Instance;
        SelectCharacterShowType showType = instance.SelectCharacterMgr.ShowType;
        // The show type is checked again when the answer arrives. The manager's selection at that
        // moment, not at the button press, becomes the fighting character.
        if (SelectCharacterShowType.CharacterStore == showType) {
            int selected = instance.SelectCharacterMgr.Selected;
            instance.Mission.FightingCharacter = selected;
        }
    }
}
