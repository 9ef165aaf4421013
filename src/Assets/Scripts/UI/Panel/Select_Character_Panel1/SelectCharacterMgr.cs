/*
 * Holds one shared selection state for the character picker. Init rebuilds the list from
 * MainPlayer's characters with per-character extras, sorts it, applies the initial selection and
 * the multi-select limit, then raises the rebuild event; outside the main list it also raises a
 * select event per preselected character. SelectCharacter and UnselectCharacter keep SelectedList
 * and each item's State in step. ConfirmSelection raises the confirmed event and then resets to
 * the main list with the mission's fighting character selected. Character info changes from
 * MainPlayer are forwarded only for items in the list.
 */
using System.Collections.Generic;

/// <summary>
/// 选武将：各玩法(武将列表、战前准备、魂能、护送、帮派支援……)打开选武将界面前先 Init，
/// 给出显示方式、初始选中的武将、各武将在该玩法中的情况、单选或多选(多选的上限)、能否直接关闭。
/// 列表(CharacterList)是全部武将，按排序方式排好；选中、取消选中各发出 SelectCharacterChangedEvent，
/// 多选达到上限时其余武将处于限制状态(ExceedMultiSelectLimitChangedEvent)；关闭界面时 ConfirmSelection
/// 发出 SelectionConfirmedEvent，然后回到主场景的武将列表(出战武将选中)。
/// </summary>
public class SelectCharacterMgr : GameSystem
{
    public enum SortingMode
    {
        Id,
        FightAbility,
    }

    private SelectCharacterShowType _showType = SelectCharacterShowType.CharacterList;
    private List<SelectCharacter> _characterList = new List<SelectCharacter>();
    /// <summary>
    /// Kept in the order of selection; Selected returns the first entry.
    /// </summary>
    private List<int> _selectedList = new List<int>();
    private SortingMode _curSortingMode = SortingMode.Id;
    private bool _isSingleSelect = true;
    private bool _isEnableCloseBtn = true;
    /// <summary>
    /// Used only when not in single select.
    /// </summary>
    private int _multiSelectLimit = 1;
    /// <summary>
    /// Cached so that UpdateMultiSelectLimit acts only when the state flips.
    /// </summary>
    private bool _isExceedMultiSelectLimit;

    /// <summary>列表重建(Init、换排序方式)</summary>
    public event Callback InitSelectCharacterListEvent;
    /// <summary>某武将的信息变了(解锁、升阶……)</summary>
    public event Callback<SelectCharacter> SelectCharacterInfoChangedEvent;
    /// <summary>武将 id，新的选中状态</summary>
    public event Callback<int, SelectState> SelectCharacterChangedEvent;
    public event Callback ExceedMultiSelectLimitChangedEvent;
    /// <summary>确认选择：选中的武将(单选时)，没有时为 -1</summary>
    public event Callback<int> SelectionConfirmedEvent;

    public SelectCharacterShowType ShowType
    {
        get { return _showType; }
    }

    public List<SelectCharacter> CharacterList
    {
        get { return _characterList; }
    }

    public List<int> SelectedList
    {
        get { return _selectedList; }
    }

    /// <summary>第一个选中的武将，没有时为 -1</summary>
    public int Selected
    {
        // Returns -1 rather than 0 when nothing is selected.
        get { return _selectedList.Count > 0 ? _selectedList[0] : -1; }
    }

    public bool IsSingleSelect
    {
        get { return _isSingleSelect; }
    }

    public bool IsEnableCloseBtn
    {
        get { return _isEnableCloseBtn; }
    }

    public bool IsExceedMultiSelectLimit
    {
        get { return _isExceedMultiSelectLimit; }
    }

    public SortingMode CurSortingMode
    {
        get { return _curSortingMode; }
        set
        {
            // Setting the same mode neither resorts nor raises the event.
            if (_curSortingMode == value)
            {
                return;
            }
            _curSortingMode = value;
            SortCharacterList();
            if (InitSelectCharacterListEvent != null)
            {
                InitSelectCharacterListEvent();
            }
        }
    }

    public override void Init()
    {
        Singleton<GameManager>.Instance.MainPlayer.OnCharacterInfoChangedEvent += OnCharacterInfoChanged;
    }

    public override void Destroy()
    {
        GameManager gameMgr = Singleton<GameManager>.Instance;
        if (gameMgr != null)
        {
            gameMgr.MainPlayer.OnCharacterInfoChangedEvent -= OnCharacterInfoChanged;
        }
    }

    /// <summary>
    /// Only the first start builds the list.
    /// </summary>
    public override void OnStart(bool isInit)
    {
        if (isInit)
        {
            InitCharacterList();
            // 武将列表从一开始就开放
            Singleton<GameManager>.Instance.SystemUnLockMgr.UpdateSystemUnlockState(SystemType.Character, true);
        }
    }

    /// <summary>
    /// Show type, select mode and limit are left as they were.
    /// </summary>
    public override void OnLogout()
    {
        _characterList.Clear();
        _selectedList.Clear();
        _isExceedMultiSelectLimit = false;
    }

    /// <summary>主场景的武将列表：单选，出战武将选中</summary>
    private void InitCharacterList()
    {
        // Single select with close enabled and a limit of 1.
        Init(SelectCharacterShowType.CharacterList, Singleton<GameManager>.Instance.Mission.FightingCharacter, null, true, true, 1);
    }

    public void Init(SelectCharacterShowType showType, int selected, List<CharacterExtra> extraList,
                     bool isSingleSelect, bool isEnableCloseBtn, int multiSelectLimit)
    {
        List<int> selectedList = new List<int>();
        // Zero or a negative id means nothing is preselected.
        if (selected > 0)
        {
            selectedList.Add(selected);
        }
        Init(showType, selectedList, extraList, isSingleSelect, isEnableCloseBtn, multiSelectLimit);
    }

    public void Init(SelectCharacterShowType showType, List<int> selectedList, List<CharacterExtra> extraList,
                     bool isSingleSelect, bool isEnableCloseBtn, int multiSelectLimit)
    {
        _showType = showType;
        _isSingleSelect = isSingleSelect;
        _isEnableCloseBtn = isEnableCloseBtn;
        _multiSelectLimit = multiSelectLimit;

        // Items are created fresh each time, so every state starts as UnSelect.
        _characterList.Clear();
        List<Character> characters = Singleton<GameManager>.Instance.MainPlayer.CharacterList;
        for (int i = 0; i < characters.Count; i++)
        {
            int charId = characters[i].CharId;
            _characterList.Add(new SelectCharacter(charId, GetExtra(charId, extraList)));
        }
        SortCharacterList();

        _selectedList.Clear();
        if (selectedList != null)
        {
            for (int i = 0; i < selectedList.Count; i++)
            {
                SelectCharacter character = FindCharacter(selectedList[i]);
                // Ids the player does not own, and repeated ids, are skipped. For example, [5, 5,
                // 9] with 9 not owned selects only 5.
                if (character != null && !_selectedList.Contains(character.CharId))
                {
                    _selectedList.Add(character.CharId);
                    character.State = SelectState.Select;
                }
            }
        }
        // Reset to match the fresh UnSelect items, so the call below flips to Limit when the
        // preselection already meets the limit. For example, limit 2 with 2 preselected marks the
        // rest as Limit and raises the event.
        _isExceedMultiSelectLimit = false;
        UpdateMultiSelectLimit();

        // Raised after the selection and limit states are set, so listeners see them.
        if (InitSelectCharacterListEvent != null)
        {
            InitSelectCharacterListEvent();
        }
        // 玩法的选择从它选中的武将开始：听选择的(护送的头像)知道它们已选中；回到武将列表时不用
        for (int i = 0; showType != SelectCharacterShowType.CharacterList && i < _selectedList.Count; i++)
        {
            if (SelectCharacterChangedEvent != null)
            {
                SelectCharacterChangedEvent(_selectedList[i], SelectState.Select);
            }
        }
    }

    private static CharacterExtra GetExtra(int charId, List<CharacterExtra> extraList)
    {
        if (extraList != null)
        {
            // The first entry with a matching charId wins.
            for (int i = 0; i < extraList.Count; i++)
            {
                if (extraList[i].charId == charId)
                {
                    return extraList[i];
                }
            }
        }
        // Characters without an entry count as unused, with hp 1 and state None.
        CharacterExtra extra;
        extra.charId = charId;
        extra.isUsed = false;
        extra.hp = 1f;
        extra.state = CharacterExtraState.None;
        return extra;
    }

    // 按 id 升序；按战力降序，战力相同时按 id
    private void SortCharacterList()
    {
        if (_curSortingMode == SortingMode.FightAbility)
        {
            _characterList.Sort((a, b) =>
            {
                // For example, ids 3 and 1 at 500 and id 2 at 800 sort as 2, 1, 3.
                int result = b.FightAbility.CompareTo(a.FightAbility);
                return result != 0 ? result : a.CharId.CompareTo(b.CharId);
            });
        }
        else
        {
            _characterList.Sort((a, b) => a.CharId.CompareTo(b.CharId));
        }
    }

    /// <summary>
    /// Linear search that returns null for ids not in the list.
    /// </summary>
    private SelectCharacter FindCharacter(int charId)
    {
        for (int i = 0; i < _characterList.Count; i++)
        {
            if (_characterList[i].CharId == charId)
            {
                return _characterList[i];
            }
        }
        return null;
    }

    public bool IsCharacterSelected(int charId)
    {
        return _selectedList.Contains(charId);
    }

    /// <summary>
    /// 能否选中：用过的武将不能选；显示全部武将时未解锁的也能选(看碎片)，其余方式只能选已解锁的
    /// </summary>
    public bool IsCharacterSelectable(int charId)
    {
        SelectCharacter character = FindCharacter(charId);
        // Unknown or already used characters are never selectable.
        if (character == null || character.Extra.isUsed)
        {
            return false;
        }
        return _showType == SelectCharacterShowType.ShowAllHideUsedLimit || character.IsUnlock;
    }

    public void SelectCharacter(int charId)
    {
        SelectCharacter character = FindCharacter(charId);
        // Unknown ids and repeats are ignored. Selectability and the limit are not checked here,
        // and other selections are kept even in single select.
        if (character == null || _selectedList.Contains(charId))
        {
            return;
        }
        _selectedList.Add(charId);
        character.State = SelectState.Select;
        if (SelectCharacterChangedEvent != null)
        {
            SelectCharacterChangedEvent(charId, SelectState.Select);
        }
        UpdateMultiSelectLimit();
    }

    public void UnselectCharacter(int charId)
    {
        SelectCharacter character = FindCharacter(charId);
        // Remove returns false when the id was not selected, so no event fires.
        if (character == null || !_selectedList.Remove(charId))
        {
            return;
        }
        character.State = SelectState.UnSelect;
        if (SelectCharacterChangedEvent != null)
        {
            SelectCharacterChangedEvent(charId, SelectState.UnSelect);
        }
        UpdateMultiSelectLimit();
    }

    /// <summary>确认选择(选武将界面关闭时)，之后回到主场景的武将列表</summary>
    public void ConfirmSelection()
    {
        // Only the first selection is passed, even in multi select.
        int selected = Selected;
        if (SelectionConfirmedEvent != null)
        {
            SelectionConfirmedEvent(selected);
        }
        // The reset rebuilds SelectedList, so listeners must read it during
        // SelectionConfirmedEvent.
        if (_showType != SelectCharacterShowType.CharacterList)
        {
            InitCharacterList();
        }
    }

    // 多选达到上限时，未选中的武将处于限制状态；低于上限时恢复
    private void UpdateMultiSelectLimit()
    {
        // Single select never limits. In multi select with limit 3, the third selection marks
        // every unselected item as Limit, and unselecting one returns them to UnSelect.
        bool isExceed = !_isSingleSelect && _selectedList.Count >= _multiSelectLimit;
        if (isExceed == _isExceedMultiSelectLimit)
        {
            return;
        }
        _isExceedMultiSelectLimit = isExceed;
        for (int i = 0; i < _characterList.Count; i++)
        {
            SelectCharacter character = _characterList[i];
            // Selected items keep the Select state.
            if (character.State != SelectState.Select)
            {
                character.State = isExceed ? SelectState.Limit : SelectState.UnSelect;
            }
        }
        if (ExceedMultiSelectLimitChangedEvent != null)
        {
            ExceedMultiSelectLimitChangedEvent();
        }
    }

    private void OnCharacterInfoChanged(Character character, CharacterChangedType type)
    {
        // The list is not re-sorted here, even when sorting by fight ability.
        SelectCharacter selectCharacter = FindCharacter(character.CharId);
        if (selectCharacter != null && SelectCharacterInfoChangedEvent != null)
        {
            SelectCharacterInfoChangedEvent(selectCharacter);
        }
    }
}
