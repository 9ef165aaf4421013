/*
 * Drives the gang-creation panel. It wires the buttons and the flag-change panel, keeps the chosen
 * flag id, and colors the cost label by whether the player's soul covers the configured create
 * cost. Creating happens in two stages. OnCreateClick only runs local checks and shows tips when
 * they fail. The confirmation dialog appears only when the join manager raises its name-check
 * result with Success, and confirming calls CreateGang with the stored flag id and the current
 * name. Create results from the join manager either close the panel, clear the name or prompt a
 * recharge.
 */
using UnityEngine;

[RequireComponent(typeof(OpenClosePanel))]
public class CreateGangPanel : MonoBehaviour {

	public UIButton returnBtn;	
	public UIButton createBtn;
	public UIButton changeFlagBtn;

	public UIInput gangName;
	public GangFlagInfo seletedGangFlag;

	public UILabel createCostLabel;

	OpenClosePanel _selfOpenClosePanel;

	int selectedflagID;
	
	void Awake() {
		// If any bound field is missing, Awake returns before subscribing to anything, so none of
		// the handlers below run for this instance; OnDestroy still works because
		// _selfOpenClosePanel stays null and is checked.
		if (returnBtn == null || createBtn == null || changeFlagBtn == null || gangName == null || seletedGangFlag == null || createCostLabel == null) {
			if (Global.DEBUG) {
				Debug.LogError("Bind Error: bind objects can not be null.");
			}
			return;
		}

		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;
		_selfOpenClosePanel.OnCloseStartEvent += OnPanelCloseStart;

		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		GangJoinMgr joinMgr = gangMgr.GangJoinMgr;
		// Each subscription to a long-lived manager here is removed again in OnDestroy, otherwise
		// the managers would keep calling into a destroyed panel.
		joinMgr.OnCreateGangResultEvent += OnCreateGangResult;
		joinMgr.OnCheckGangNameResultEvent += OnCheckGangNameResult;

		MainPlayer mainPlayer = Singleton<GameManager>.Instance.MainPlayer;
		mainPlayer.OnPlayerAttributeChangedEvent += OnPlayerAttributeChanged;

		EventDelegate.Add(returnBtn.onClick, OnReturnClick);
		EventDelegate.Add(createBtn.onClick, OnCreateClick);
		EventDelegate.Add(changeFlagBtn.onClick, OnChangeFlagClick);
	}

	void Start() {
		ResourceConfig config = ResourceConfig.GetResourceConfig(18);
		// The default flag is the first entry of this resource config list, used until the flag
		// panel reports another choice.
		selectedflagID = config.configList[0].id;

		GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;
		// The cost text is formatted once here; later soul changes only recolor the label through
		// UpdateCreateCost.
		createCostLabel.text = string.Format(LanUtil.GetLanStr(4680), gangSetting.CreateSoul);
	}

	void OnDestroy() {
		if (_selfOpenClosePanel != null) {
			_selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
			_selfOpenClosePanel.OnCloseStartEvent -= OnPanelCloseStart;
		}

		GameManager gameMgr = Singleton<GameManager>.Instance;
		// The null check skips the manager unsubscriptions when the GameManager instance is no
		// longer available.
		if (gameMgr != null) {
			gameMgr.GangMgr.GangJoinMgr.OnCreateGangResultEvent -= OnCreateGangResult;
			gameMgr.GangMgr.GangJoinMgr.OnCheckGangNameResultEvent -= OnCheckGangNameResult;
			gameMgr.MainPlayer.OnPlayerAttributeChangedEvent -= OnPlayerAttributeChanged;
		}
	}

	/// <summary>
	/// Each open clears the typed name, reapplies the last selected flag to the preview (the
	/// default on first open) and refreshes the cost color.
	/// </summary>
	void OnPanelStartOpen(object param) {
		gangName.value = string.Empty;

		OnGangFlagChanged(selectedflagID);
		UpdateCreateCost();

		// Subscribing here and unsubscribing in OnPanelCloseStart keeps flag updates limited to
		// while this panel is open; the flag panel is looked up through the UI manager each time
		// rather than cached.
		ChangeGangFlagPanel changeFlagPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ChangeFlagPanel).GetComponent<ChangeGangFlagPanel>();
		changeFlagPanel.GangFlagChangedEvent += OnGangFlagChanged;
	}

	void OnPanelCloseStart() {
		ChangeGangFlagPanel changeFlagPanel = Singleton<UIManager>.Instance.GetPanel(PanelType.ChangeFlagPanel).GetComponent<ChangeGangFlagPanel>();
		changeFlagPanel.GangFlagChangedEvent -= OnGangFlagChanged;
	}

	/// <summary>
	/// Shared by the open handler and the flag panel's event; it stores the id that
	/// OnConfirmCreateGang later sends and refreshes the preview.
	/// </summary>
	void OnGangFlagChanged(int flagId) {
		selectedflagID = flagId;
		seletedGangFlag.Init(selectedflagID);
	}

	void OnReturnClick()
	{
		_selfOpenClosePanel.ClosePanel();
		Singleton<UIManager>.Instance.OpenPanel(PanelType.GangJoinPanel, false);
	}

	/// <summary>
	/// SoulNotEnough prompts a recharge and stops before the name is checked. A name with taboo
	/// words is cleared, while a name that is too short is kept. Any other outcome does nothing
	/// here. The gang is created only after OnCheckGangNameResult reports Success and the user
	/// confirms.
	/// </summary>
	void OnCreateClick()
	{
		AlertMgr alertMgr = Singleton<AlertMgr>.Instance;
		GangJoinMgr gangJoinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;

		GangJoinMgr.CreateGangResult createCheck = gangJoinMgr.CanCreateGang();
		if (createCheck == GangJoinMgr.CreateGangResult.SoulNotEnough)
		{
			alertMgr.NoticeRechargeSoul();
			return;
		}

		GangJoinMgr.CheckGangNameResult checkName = gangJoinMgr.CheckGangName(gangName.value);
		if (checkName == GangJoinMgr.CheckGangNameResult.HasTabooWords)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4607));
			gangName.value = string.Empty;
		}
		else if (checkName == GangJoinMgr.CheckGangNameResult.GangNameTooShort)
		{
			alertMgr.OpenSimpleTips(LanUtil.GetLanStr(4625));
		}
	}

	/// <summary>
	/// Only soul changes matter, and only while the panel is open; reopening refreshes the color
	/// anyway in OnPanelStartOpen.
	/// </summary>
	void OnPlayerAttributeChanged(PlayerAttributeType type, int amount) {
		if (!_selfOpenClosePanel.IsOpened) {
			return;
		}

		switch (type) {
			case PlayerAttributeType.Soul:
				UpdateCreateCost();
				break;
		}
	}

	int GetRandomGangNoticeId()
	{
		int[] ruleList = Singleton<ConfigManager>.Instance.GangSetting.RuleList;
		// Integer Random.Range excludes its upper bound, so with a rule list of length 3 the index
		// is 0, 1 or 2.
		int index = UnityEngine.Random.Range(0, ruleList.Length);
		return ruleList[index];
	}

	void OnChangeFlagClick()
	{	
		Singleton<UIManager>.Instance.OpenPanel(PanelType.ChangeFlagPanel);
    }

	void OnCreateGangResult(GangOperationResult result)
	{
		// Success and AlreadyHasGang both close the panel. InvalidGangName clears the name and
		// leaves the panel open. SoulNotEnough prompts a recharge, and other results are ignored.
		switch (result)
		{
			case GangOperationResult.Success:
                Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4602));
				_selfOpenClosePanel.ClosePanel();
				break;
			case GangOperationResult.AlreadyHasGang:
				Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4606));
				_selfOpenClosePanel.ClosePanel();
				break;
			case GangOperationResult.InvalidGangName:
				Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4607));
				gangName.value = string.Empty;
				break;
			case GangOperationResult.SoulNotEnough:
				Singleton<AlertMgr>.Instance.NoticeRechargeSoul();
				break;
			default:
				break;
		}
	}

	void OnCheckGangNameResult(GangOperationResult result)
	{
		switch (result)
		{
			// A valid name opens a yes/no dialog that shows the create cost; the gang is created
			// only from that dialog's callback.
			case GangOperationResult.Success: {
				GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;


				Singleton<AlertMgr>.Instance.OpenYesOrNoPanel(
					string.Format(LanUtil.GetLanStr(4697), gangSetting.CreateSoul),
					OnConfirmCreateGang);
			    break;
			}
			case GangOperationResult.InvalidGangName:
				Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4607));
				gangName.value = string.Empty;
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Reads the name and flag id as they stand when the dialog is answered; a No answer does
	/// nothing.
	/// </summary>
	void OnConfirmCreateGang(bool yesOrNo) {
		if (yesOrNo) {
			GangJoinMgr gangJoinMgr = Singleton<GameManager>.Instance.GangMgr.GangJoinMgr;
			gangJoinMgr.CreateGang(selectedflagID, gangName.value);
		}
	}

	void UpdateCreateCost() {
		GangSetting gangSetting = Singleton<ConfigManager>.Instance.GangSetting;

		int createSoul = gangSetting.CreateSoul;
		int itemCnt = Singleton<GameManager>.Instance.MainPlayer.PlayerInfo.Soul;

		// The configured cost is compared with current soul. For example, with a cost of 500, soul
		// 300 gets color 14 and soul 500 or more gets color 13, so an equal amount counts as
		// enough.
		if (createSoul > itemCnt) {
			createCostLabel.color = Singleton<ColorConfig>.Instance.GetColor(14);
		} else {
			createCostLabel.color = Singleton<ColorConfig>.Instance.GetColor(13);
		}
	}
}
