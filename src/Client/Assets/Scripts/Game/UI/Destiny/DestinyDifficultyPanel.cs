/*
 * Shows the difficulty picker and the reward preview for the current destiny character. All of its
 * state is read from and written to the DestinyMgr singleton: CharacterId, FightDifficult and
 * RewardMulitply. Init collects the reward icons and difficulty items that sit under the two grids
 * and subscribes to the panel-open, item-select and reward-multiply events. Each open runs
 * SetDestiny, which refreshes the rewards, the difficulty items and the multiply badge. A valid
 * selection stores the new difficulty, rebuilds the rewards and then fires onChangeDifficulty.
 */
using System.Collections.Generic;
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class DestinyDifficultyPanel : MonoBehaviour
{
	public UIGrid gridReward;
	public UIGrid difficulty;
	public UIScrollView scrollView;
	public UICenterOnChild difficultyCenterController;
	public UILabel labFightCost;
	public UIButton btnReturn;
	public GameObject multiplyRewardObj;
	public UILabel multiplyRewardLab;
	
	/// <summary>
	/// Template icon, the first found under gridReward; it is cloned when a config lists more
	/// rewards than the pool holds.
	/// </summary>
	private ItemIconInfo _rewardIcon;
	/// <summary>
	/// Pool of reward icons. UpdateReward adds to it and nothing removes from it; entries it does
	/// not need are hidden.
	/// </summary>
	private List<ItemIconInfo> _rewardList;
	/// <summary>
	/// Difficulty items in child order; the entry at index i has difficulty i + 1.
	/// </summary>
	private List<DestinyDifficultyItem> _difficultItemList;
	private OpenClosePanel _openClosePanel;

	/// <summary>
	/// Executed only after a new, valid difficulty has been stored in DestinyMgr.
	/// </summary>
	public List<EventDelegate> onChangeDifficulty = new List<EventDelegate>();

	private void Start()
	{
		Init();
	}

	private void Init()
	{
		_openClosePanel = GetComponent<OpenClosePanel>();
		_openClosePanel.OnOpenStartEvent += OnOpenStart;

		_rewardList = new List<ItemIconInfo>();
		// Every icon starts hidden; UpdateReward turns on only as many as the current config
		// needs.
		gridReward.GetComponentsInChildren(_rewardList);
		for (int i = 0; i < _rewardList.Count; i++)
		{
			_rewardList[i].gameObject.SetActive(false);
		}
		// Init needs at least one ItemIconInfo under gridReward to use as the clone template.
		_rewardIcon = _rewardList[0];
		
		_difficultItemList = new List<DestinyDifficultyItem>();
		difficulty.GetComponentsInChildren(_difficultItemList);
		for (int i = 0; i < _difficultItemList.Count; i++)
		{
			DestinyDifficultyItem item = _difficultItemList[i];
			// Hierarchy order sets the numbering, so the third child becomes difficulty 3.
			int diff = i + 1;
			item.InitDifficulty(diff);
			item.OnSelectDifficulty += OnSelectDifficulty;
		}

		EventDelegate.Add(btnReturn.onClick, OnReturnClick);

		Singleton<GameManager>.Instance.DestinyMgr.OnRewardMultiplyChangeEvent += OnRewardMultiplyChange;
	}

	private void OnReturnClick()
	{
		_openClosePanel.ClosePanel();
	}

	private void OnOpenStart(object param)
	{
		SetDestiny();
	}

	private void OnDestroy()
	{
		// _openClosePanel is null if the object is destroyed before Start has run Init.
		if (_openClosePanel != null)
		{
			_openClosePanel.OnOpenStartEvent -= OnOpenStart;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		if (gameMgr != null)
		{
			gameMgr.DestinyMgr.OnRewardMultiplyChangeEvent -= OnRewardMultiplyChange;
		}
	}

	private void OnSelectDifficulty(int difficulty)
	{
		// Selection events that arrive while the panel is closed are dropped.
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		// Picking the stored difficulty again changes nothing and does not raise
		// onChangeDifficulty.
		if (destinyMgr.FightDifficult == difficulty)
		{
			return;
		}

		int characterId = destinyMgr.CharacterId;
		// On a rejected difficulty FightDifficult is left as it is. The item for the stored
		// difficulty is refreshed, and if a config exists a tip is formatted with its LevelNeed.
		if (!destinyMgr.IsValidDifficult(characterId, difficulty))
		{
			SetCurDifficult();

			DestinyFightConfig destinyFightConfig = DestinyMgr.GetDestinyFightConfig(characterId, difficulty);
			if (destinyFightConfig != null)
			{
				Singleton<AlertMgr>.Instance.OpenSimpleTips(string.Format(LanUtil.GetLanStr(3302), destinyFightConfig.LevelNeed), null);
			}
			return;
		}

		// The value is stored before UpdateReward and the listeners run, so both read the new
		// difficulty.
		destinyMgr.FightDifficult = difficulty;
		UpdateReward();

		EventDelegate.Execute(onChangeDifficulty);
	}

	private void UpdateDifficultyItem()
	{
		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		DestinyInfo destinyInfo = destinyMgr.GetDestinyInfo(destinyMgr.CharacterId);
		// Every item gets the same maxDifficulty, and the item matching FightDifficult is then
		// centered.
		int maxDifficulty = DestinyMgr.GetNewDifficulty(destinyInfo);

		DestinyDifficultyItem selectItem = null;
		for (int i = 0; i < _difficultItemList.Count; i++)
		{
			DestinyDifficultyItem item = _difficultItemList[i];
			item.UpdateDifficulty(maxDifficulty);

			if (item.Difficulty == destinyMgr.FightDifficult)
			{
				selectItem = item;
			}
		}

		SetSelectDifficultyOnCenter(selectItem);
	}

	private void SetSelectDifficultyOnCenter(DestinyDifficultyItem selectItem)
	{
		difficultyCenterController.CenterOn(selectItem.transform, true, false);
	}

	/// <summary>
	/// Finds the item whose Difficulty equals the stored FightDifficult and passes that value to
	/// its UpdateDifficulty, stopping at the first match.
	/// </summary>
	private void SetCurDifficult()
	{
		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		int difficult = destinyMgr.FightDifficult;
		for (int i = 0; i < _difficultItemList.Count; i++)
		{
			DestinyDifficultyItem item = _difficultItemList[i];
			if (item.Difficulty == difficult)
			{
				item.UpdateDifficulty(difficult);
				break;
			}
		}
	}

	private void SetDestiny()
	{
		UpdateReward();
		UpdateDifficultyItem();

		UpdateRewardMultiply();
	}

	private void UpdateReward()
	{
		DestinyMgr destinyMgr = Singleton<GameManager>.Instance.DestinyMgr;
		DestinyFightConfig curFightConfig = DestinyMgr.GetDestinyFightConfig(destinyMgr.CharacterId, destinyMgr.FightDifficult);

		// Cost comes from the config for the current character and difficulty.
		labFightCost.text = string.Format(LanUtil.GetLanStr(3301), curFightConfig.Cost);

		RevealItem[] rewardList = curFightConfig.RevealItem;
		ItemIconInfo itemIconInfo = null;
		int i = 0;
		int j = rewardList.Length;
		// Each reward count is multiplied, so a count of 5 with RewardMulitply 2 shows 10.
		int mul = Singleton<GameManager>.Instance.DestinyMgr.RewardMulitply;

		for (; i < j; i++)
		{
			// Pool entries are reused first. For 3 rewards and 2 icons, the third is cloned from
			// _rewardIcon with its position, rotation, parent and scale, then added to the pool.
			if (i < _rewardList.Count)
			{
				itemIconInfo = _rewardList[i];
			}
			else
			{
				Transform theTrans = _rewardIcon.transform;
				itemIconInfo = (ItemIconInfo)Object.Instantiate(_rewardIcon, theTrans.position, theTrans.rotation);
				itemIconInfo.transform.parent = theTrans.parent;
				itemIconInfo.transform.localScale = theTrans.localScale;
				_rewardList.Add(itemIconInfo);
			}
			itemIconInfo.gameObject.SetActive(true);
			itemIconInfo.SetItem(rewardList[i].id, rewardList[i].count * mul, null, 0);
		}

		// i carries on from the reward count, so with 2 rewards and 4 icons, icons 2 and 3 are
		// hidden.
		j = _rewardList.Count;
		for (; i < j; i++)
		{
			_rewardList[i].gameObject.SetActive(false);
		}

		gridReward.sorting = UIGrid.Sorting.Horizontal;
		// The grid is laid out again after icons were shown, hidden or added.
		gridReward.Reposition();
	}

	private void OnRewardMultiplyChange()
	{
		// While the panel is closed nothing updates; SetDestiny catches up on the next open.
		if (!_openClosePanel.IsOpened)
		{
			return;
		}

		UpdateRewardMultiply();

		UpdateReward();
	}

	private void UpdateRewardMultiply()
	{
		int multiply = Singleton<GameManager>.Instance.DestinyMgr.RewardMulitply;
		// The badge shows only for a multiplier above 1; a value of 2 formats the label with 2,
		// and a value of 1 hides it.
		if (multiply > 1)
		{
			multiplyRewardObj.SetActive(true);
			multiplyRewardLab.text = string.Format(LanUtil.GetLanStr(101001), multiply);
		}
		else
		{
			multiplyRewardObj.SetActive(false);
		}
	}
}
