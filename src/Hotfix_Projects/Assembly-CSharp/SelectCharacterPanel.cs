/*
 * Shows a grid of character heads to pick from and keeps it in step with SelectCharacterMgr, which
 * holds the list, the selection, the sort mode and the show rules. The grid's first child is a
 * template: it is reused as head 0 and cloned for the rest, once, in Start or on the first open,
 * whichever runs first. Opening refreshes every head from the manager's list and centres the view
 * on the first selected head. Manager events update single heads while the panel is open. Head
 * clicks come back through SelectCharacter, which applies the single or multi select rules, and
 * closing clears the highlight and confirms the selection.
 */
using UnityEngine;
using System.Collections.Generic;
public class SelectCharacterPanel : MonoBehaviour
{
	public UIToggle[] sortingModeToggle;
	public UIScrollView scrollView;
	public Transform boardRoot;
	public UIGridSpec headGrid;
	public UIButton closeBtn;
	OpenClosePanel _openClose;
	Vector3 _boardInitalPostion;
	
	SelectHeadInfo _templateHeadItem;
	List<SelectHeadInfo> _headItemList = new List<SelectHeadInfo>();
	
	void Awake()
	{
		// Exactly two toggles are expected: index 0 switches to Id sorting and index 1 to
		// FightAbility. A failed check returns before anything is subscribed, so the panel then
		// ignores opens and manager events.
		if(sortingModeToggle.Length != 2)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("Sorting mode toggle count is invalid!");
			}
			return;
		}
		
		for(int i=0; i<sortingModeToggle.Length; ++i)
		{
			if(sortingModeToggle[i] == null)
			{
				if(Global.DEBUG)
				{
					Debug.LogWarning("Sorting mode toggle reference is null!");
				}
				return;
			}
		}
		
		if(scrollView == null || boardRoot == null || headGrid == null || closeBtn == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("SelectCharacterPanel bind error!");
			}
			return;
		}
		
		_openClose = GetComponent<OpenClosePanel>();
		_openClose.OnOpenStartEvent += OnPanelStartOpen;
		_openClose.OnCloseStartEvent += OnPanelStartClose;
		
		SelectCharacterMgr mgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
		mgr.InitSelectCharacterListEvent += OnInitSelectCharacterList;
		mgr.SelectCharacterInfoChangedEvent += OnSelectCharacterInfoChanged;
		mgr.SelectCharacterChangedEvent += OnSelectCharacterChanged;
		mgr.ExceedMultiSelectLimitChangedEvent += OnExceedMultiSelectLimitChanged;
		
		//change sorting mode
		EventDelegate.Add(sortingModeToggle[0].onChange, OnChangeSortingModeToId);
		EventDelegate.Add(sortingModeToggle[1].onChange, OnChangeSortingModeToFightAbility);
		
		//save board initial position
		_boardInitalPostion = boardRoot.localPosition;
	}
	
	void Start()
	{
		// Skipped when an open before Start has already built the list.
		if(_headItemList.Count == 0)
		{
			InitSelectCharacterInfoList();
		}
	}
	
	void InitSelectCharacterInfoList()
	{
		//first child as a template item
		Transform grid = headGrid.transform;
		if(grid.childCount == 0)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("SelectCharacterPanel grid should contains at least 1 item!");
			}
			return;
		}
		
		// The template needs a SelectHeadInfo; it stays in the grid and becomes head 0.
		_templateHeadItem = grid.GetChild(0).GetComponent<SelectHeadInfo>();
		if(_templateHeadItem == null)
		{
			if(Global.DEBUG)
			{
				Debug.LogWarning("SelectHeaditem should contains SelectHeadInfo component!");
			}
			return;
		}
		
		List<SelectCharacter> clist = Singleton<GameManager>.Instance.SelectCharacterMgr.CharacterList;
		int cnt = clist.Count;
		Transform templateTf = _templateHeadItem.transform;
		
		// clist[0] is read here, so the character list needs at least one entry; each head is
		// named after its index.
		_headItemList.Add(_templateHeadItem);
		_templateHeadItem.name = "0";
		_templateHeadItem.UpdateCharacterHead(clist[0]);
		
		for(int i=1; i<cnt; ++i)
		{
			// Clones start at the template's world position, then get the grid as parent with unit
			// scale and the template's local rotation before Reposition lays them out.
			SelectHeadInfo newHeadItem = Object.Instantiate(_templateHeadItem,
			                                                   templateTf.position,
			                                                   templateTf.rotation) as SelectHeadInfo;
			
			Transform tf = newHeadItem.transform;
			tf.parent = grid;
			tf.localScale = Vector3.one;
			tf.localRotation = templateTf.localRotation;
			newHeadItem.name = i.ToString();
			
			newHeadItem.UpdateCharacterHead(clist[i]);
			
			_headItemList.Add(newHeadItem);
		}
		
		headGrid.Reposition();
	}
	
	void OnDestroy()
	{
		// _openClose is null when Awake returned early.
		if(_openClose != null)
		{
			_openClose.OnOpenStartEvent -= OnPanelStartOpen;
		}
		
		GameManager gameMgr = Singleton<GameManager>.Instance;
		if(gameMgr != null)
		{
			SelectCharacterMgr mgr = gameMgr.SelectCharacterMgr;
			mgr.InitSelectCharacterListEvent -= OnInitSelectCharacterList;
			mgr.SelectCharacterInfoChangedEvent -= OnSelectCharacterInfoChanged;
			mgr.SelectCharacterChangedEvent -= OnSelectCharacterChanged;
			mgr.ExceedMultiSelectLimitChangedEvent -= OnExceedMultiSelectLimitChanged;
		}
	}
	
	void OnPanelStartOpen(object param)
	{
		//opened before Start (a caller opens it again in the frame that loads it)
		if(_headItemList.Count == 0)
		{
			InitSelectCharacterInfoList();
		}
		
		SelectCharacterMgr selectMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
		// The sort mode's integer value indexes the toggle array, so Id and FightAbility must map
		// to 0 and 1 to match the handlers bound in Awake.
		sortingModeToggle[(int)selectMgr.CurSortingMode].enabled = true;
		
		closeBtn.isEnabled = selectMgr.IsEnableCloseBtn;
		
		// Heads are refreshed before centring, because centring matches the selected ids against
		// each head's current Info.
		UpdateSelectCharacterInfoList();
		CenterOnSelectedCharacter();
	}
	
	void OnPanelStartClose()
	{
		// Only heads shown as Select are reset, and Limit heads keep their state; the manager then
		// confirms the selection.
		ClearSelectState();
		
		Singleton<GameManager>.Instance.SelectCharacterMgr.ConfirmSelection();
	}
	
	void OnInitSelectCharacterList()
	{
		// Events that arrive while the panel is closed are dropped; the next open refreshes every
		// head.
		if(_openClose.IsOpened == false)
		{
			return;
		}
		
		UpdateSelectCharacterInfoList();
		CenterOnSelectedCharacter();
	}
	
	int GetSelectCharacterInfoIndex(int charId)
	{
		// Linear search over the heads by character id; it returns -1, with a debug warning, when
		// no head shows that id.
		int infoCnt = _headItemList.Count;
		for(int i=0; i<infoCnt; ++i)
		{
			SelectHeadInfo info = _headItemList[i];
			if(info.Info.CharId == charId)
			{
				return i;
			}
		}
		
		if(Global.DEBUG)
		{
			Debug.LogWarning(string.Format("Invalid select character: {0}!", charId));
		}
		
		return -1;
	}
	
	void OnSelectCharacterInfoChanged(SelectCharacter selectCharacter)
	{
		if(_openClose.IsOpened == false)
		{
			return;
		}
		
		int index = GetSelectCharacterInfoIndex(selectCharacter.CharId);
		if(index != -1)
		{
			_headItemList[index].UpdateCharacterHead(selectCharacter);
		}
	}
	
	void OnSelectCharacterChanged(int charId, SelectState state)
	{
		if(_openClose.IsOpened == false)
		{
			return;
		}
		
		int index = GetSelectCharacterInfoIndex(charId);
		if(index != -1)
		{
			_headItemList[index].UpdateSelectState(state);
		}
	}
	
	void OnExceedMultiSelectLimitChanged()
	{
		if(_openClose.IsOpened == false)
		{
			return;
		}
		
		int cnt = _headItemList.Count;
		for(int i=0; i<cnt; ++i)
		{
			SelectHeadInfo headInfo = _headItemList[i];
			// Re-applies each head's current manager state; UpdateSelectState skips heads whose
			// state did not change.
			headInfo.UpdateSelectState(headInfo.Info.State);
		}
	}
	
	void UpdateSelectCharacterInfoList()
	{
		SelectCharacterMgr mgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
		List<SelectCharacter> clist = mgr.CharacterList;
		
		// Walks the heads, not the list, so the list needs at least as many entries as there are
		// heads; head i takes entry i, whichever character that now is.
		for(int i=0; i<_headItemList.Count; ++i)
		{
			SelectHeadInfo headInfo = _headItemList[i];
			SelectCharacter charInfo = clist[i];
			
			headInfo.UpdateCharacterHead(charInfo);
			headInfo.UpdateSelectState(charInfo.State);
		}
	}
	
	void CenterOnSelectedCharacter()
	{
		// The board goes back to its Awake position before centring, so CenterOn starts from the
		// same offset on every open.
		boardRoot.localPosition = _boardInitalPostion;
		
		int selectIndex = GetSelectCharacterIndex();
		scrollView.CenterOn(_headItemList[selectIndex].transform, true);
	}
	
	int GetSelectCharacterIndex()
	{
		List<int> selectedList = Singleton<GameManager>.Instance.SelectCharacterMgr.SelectedList;
		
		// Returns the lowest head index among the selected ids, or 0 when nothing is selected; for
		// selected ids at heads 4 and 2 it returns 2.
		int selectIndex = 0;
		
		if(selectedList.Count > 0)
		{
			selectIndex = int.MaxValue;
			
			int tmpSelectIndex = 0;
			for(int i=0; i<selectedList.Count; ++i)
			{
				tmpSelectIndex = GetSelectCharacterInfoIndex(selectedList[i]);
				
				if(selectIndex > tmpSelectIndex)
				{
					selectIndex = tmpSelectIndex;
				}
			}
		}
		
		return selectIndex;
	}
	
	public void SelectCharacter(int charId)
	{
		SelectCharacterMgr selectMgr = Singleton<GameManager>.Instance.SelectCharacterMgr;
		
		// Unknown or unselectable characters are ignored.
		if(GetSelectCharacterInfoIndex(charId) == -1 ||
		   selectMgr.IsCharacterSelectable(charId) == false)
		{
			return;
		}
		
		// Single select: clicking the character already selected does nothing; clicking another
		// first unselects the current one (Selected is -1 when there is none) and then selects the
		// new one.
		if(selectMgr.IsSingleSelect == true)
		{
			if(selectMgr.IsCharacterSelected(charId) == false)
			{
				int cancelId = selectMgr.Selected;
				if(cancelId != -1)
				{
					selectMgr.UnselectCharacter(cancelId);
				}
				selectMgr.SelectCharacter(charId);
			}
		}
		else
		{
			// Multi select toggles the character, and a new selection is refused while the limit
			// is exceeded.
			if(selectMgr.IsCharacterSelected(charId) == true)
			{
				selectMgr.UnselectCharacter(charId);
			}
			else
			{
				if(selectMgr.IsExceedMultiSelectLimit == false)
				{
					selectMgr.SelectCharacter(charId);
				}
			}
		}
	}
	
	void ClearSelectState()
	{
		int cnt = _headItemList.Count;
		for(int i=0; i<cnt; ++i)
		{
			SelectHeadInfo info = _headItemList[i];
			
			if(info.State == SelectState.Select)
			{
				info.UpdateSelectState(SelectState.UnSelect);
			}
		}
	}
	
	public void OnClose()
	{
		_openClose.Close(false);
	}
	
	void OnChangeSortingModeToId()
	{
		// onChange fires on both toggles when the group switches, so only the toggle turning on
		// sets the mode.
		if(UIToggle.current.value == false)
		{
			return;
		}
		
		Singleton<GameManager>.Instance.SelectCharacterMgr.CurSortingMode = SelectCharacterMgr.SortingMode.Id;
	}
	
	void OnChangeSortingModeToFightAbility()
	{
		if(UIToggle.current.value == false)
		{
			return;
		}
		
		Singleton<GameManager>.Instance.SelectCharacterMgr.CurSortingMode = SelectCharacterMgr.SortingMode.FightAbility;
	}
}
