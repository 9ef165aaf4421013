/*
 * Draws one selectable character slot as one of three heads, empty, chip or unlocked, and tracks
 * its selection state for the panel. UpdateCharacterHead picks the head from the manager's show
 * type and the character's unlock and in-use flags, and resets the state to UnSelect.
 * UpdateSelectState then moves between UnSelect, Select and Limit, which drives the select effect
 * and the unlocked head's colour. Clicks go back to the owning panel by character id.
 */
using UnityEngine;

public class SelectHeadInfo : MonoBehaviour
{
	public UISprite emptyHead;
	public ChipHead chipHead;
	public UnlockHead unlockHead;
	public SelectCharacterPanel selectPanel;
	public OneTimeEffect selectEffect;
	public UILabel labState;
	SelectState _curState;

	SelectCharacter _info;
	public SelectCharacter Info
	{
		get{return _info;}
	}
	public SelectState State
	{
		get
		{
			return _curState;
		}
	}

	CharacterInfotip _infoTip;
	
	void Awake()
	{
		// A missing binding is logged and skips the tooltip lookup, which leaves _infoTip null.
		if(emptyHead == null || chipHead == null || unlockHead == null || selectPanel == null || 
		   selectEffect == null || labState==null)
		{
			if(Global.DEBUG)
			{
				Debug.LogError("SelectHeadInfo bind error");
			}
			return;
		}

		_infoTip = GetComponent<CharacterInfotip>();
	}
	
	/// <summary>
	/// Updates the character head state, use the specific character info in config to initialize character selecting icon
	/// </summary>
	/// <param name="selectCharacter">Select character.</param>
	public void UpdateCharacterHead(SelectCharacter selectCharacter)
	{
		// The tooltip component is optional.
		if (_infoTip != null)
		{
			_infoTip.CharacterId = selectCharacter.CharId;
		}

		_info = selectCharacter;
		
		//clear select state before update character head state.
		_curState = SelectState.UnSelect;
		// The effect is stopped directly because the state was reset without going through
		// UpdateSelectState.
		ShowSelectEffect(false);

		// All three heads are hidden first, so afterwards one head is visible, or none for a show
		// type not handled below.
		emptyHead.gameObject.SetActive(false);
		chipHead.gameObject.SetActive(false);
		unlockHead.gameObject.SetActive(false);

		SelectCharacterShowType showType = Singleton<GameManager>.Instance.SelectCharacterMgr.ShowType;
		if(showType == SelectCharacterShowType.ShowAll)
		{
			//如果角色在使用中，判定优先级最高，总是显示空白头像
			if(_info.Extra.isUsed )
			{
				emptyHead.gameObject.SetActive(true);
			}
			//如果角色已经解锁，显示解锁角色头像，禁用选中框
			else if(_info.IsUnlock == true)
			{
				unlockHead.gameObject.SetActive(true);
				unlockHead.UpdateHeadInfo(_info);
			}
			//角色未解锁，显示碎片头像，禁用选中框
			else
			{
				chipHead.gameObject.SetActive(true);
				chipHead.UpdateHeadInfo(_info);
			}
		}
		else if(showType == SelectCharacterShowType.ShowUnlockHideUsedLimit)
		{
			//如果角色解锁，并且不是使用中，显示解锁头像
			//其他情况下显示空位头像
			if(_info.IsUnlock == true && _info.Extra.isUsed == false)
			{
				unlockHead.gameObject.SetActive(true);
				unlockHead.UpdateHeadInfo(_info);
			}
			else
			{
				emptyHead.gameObject.SetActive(true);
			}
		}
		else if(showType == SelectCharacterShowType.ShowUnlockUsedHideLimit ||
		         showType == SelectCharacterShowType.ShowUnlockUsedLimit)
		{
			//如果角色解锁，显示解锁头像
			//其他情况下显示空位头像
			if(_info.IsUnlock == true)
			{
				unlockHead.gameObject.SetActive(true);
				unlockHead.UpdateHeadInfo(_info);
				// With false, the head is white when unused, and gets the used colour, or the
				// limit colour when escorting, when in use.
				UpdateHeadInfoUseState(false);
			}
			else
			{
				emptyHead.gameObject.SetActive(true);
			}
		}
		
		//update extra state label
		CharacterExtraState state = _info.Extra.state;
		// The label is shown for any extra state other than None and hidden for None.
		if(state != CharacterExtraState.None)
		{
			labState.gameObject.SetActive(true);
			
			if(state == CharacterExtraState.InEscort)
			{
				labState.text = "护送中";
			}
		}
		else
		{
			labState.gameObject.SetActive(false);
		}
	}
	
	void UpdateHeadInfoUseState(bool isLimit)
	{
		// A locked character has no unlocked head to recolour.
		if(_info.IsUnlock == false)
		{
			return;
		}
		
		CharacterUseState state;
		
		//警报状态下，使用限制状态
		if(isLimit == true)
		{
			state = CharacterUseState.Limit;
		}
		else
		{
			// A character in use maps to None, an unused one to UnUsed.
			state = _info.Extra.isUsed==true ? CharacterUseState.None : CharacterUseState.UnUsed;
		}
		
		unlockHead.UpdateUseState(state, _info.Extra.state);
	}

	public void UpdateSelectState(SelectState newState)
	{
		//if the new state is the same as current state, ignore it.
		if(_curState == newState)
		{
			return;
		}

		//handle transiting form old state to new state.
		if(newState == SelectState.UnSelect)
		{
			if(_curState == SelectState.Limit)
			{
				// 如果从限制状态跳转到非选中状态，说明需要选中的数量方式了变化，
				// 需要重新更新头像使用状态（解锁状态头像区分为出战/未出战）
				UpdateHeadInfoUseState(false);
			}
			else
			{
				// Leaving Select stops the effect, while leaving Limit restores the use colouring
				// instead.
				ShowSelectEffect(false);
			}
		}
		else if(newState == SelectState.Select)
		{
			ShowSelectEffect(true);
		}
		else if(newState == SelectState.Limit)
		{
			// Limit only recolours the unlocked head, so a locked character's head stays as it
			// was.
			UpdateHeadInfoUseState(true);
		}
		
		//update select state
		_curState = newState;
	}
	
	void ShowSelectEffect(bool isShow)
	{
		if(isShow == true)
		{
			selectEffect.PlayEffect();
		}
		else
		{
			selectEffect.StopEffect();
		}
	}
	
	public void OnSelectClick()
	{
		// The panel decides whether the click selects, unselects or is ignored.
		selectPanel.SelectCharacter(_info.CharId);
	}
}
