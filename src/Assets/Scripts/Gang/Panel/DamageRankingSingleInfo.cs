/*
 * A detail popup for one player's damage record, opened with that player's id as the open
 * parameter. On each open it looks up the record through the gang activity manager. It shows the
 * character head, the character's configured name with the player's gang member level, and the
 * record's CharacterHp as the damage value.
 */
using UnityEngine;

public class DamageRankingSingleInfo : MonoBehaviour {

	public CharacterHeadIcon headIcon;
	public UILabel characterNameAndLevel;
	public UILabel damageLabel;
	public UIEventTrigger closeTrigger;

	OpenClosePanel _selfOpenClosePanel;

	void Awake() {
		if (headIcon == null || characterNameAndLevel == null || damageLabel == null
		    || closeTrigger == null) {
			if (Global.DEBUG) {
				Debug.LogError("DamageRankingSingleInfo component not bind!");
			}
		}

		_selfOpenClosePanel = GetComponent<OpenClosePanel>();
		_selfOpenClosePanel.OnOpenStartEvent += OnPanelStartOpen;

		EventDelegate.Add(closeTrigger.onClick, OnCloseClick);
	}

	void OnDestroy() {
		if (_selfOpenClosePanel != null) {
			_selfOpenClosePanel.OnOpenStartEvent -= OnPanelStartOpen;
		}
	}

	void OnPanelStartOpen(object param)
	{
		// The parameter must be a boxed long; DamageRankingInfo opens this panel with its stored
		// player id, and unboxing any other type to long throws InvalidCastException.
		long playerId = (long)param;

		GameManager gameMgr = Singleton<GameManager>.Instance;
		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		GangInstanceDamageInfo damageInfo = gameMgr.GangActivityMgr.GetDamageInfoByPlayerId(playerId);

		headIcon.UpdateHead(damageInfo.CharacterId, damageInfo.CharacterStageLevel, damageInfo.CharacterGrowthLevel, true);

		CharacterConfig characterConfig = Singleton<ConfigManager>.Instance.Character.GetConfigById(damageInfo.CharacterId);

		// The level comes from gang member data, and DamageRankingInfo opens this panel only for
		// players it found to be gang members.
		int playerLevel = gangMgr.GetGangMemberInfoByPlayerID(damageInfo.PlayerId).Level;
		
		characterNameAndLevel.text = string.Format(LanUtil.GetLanStr(4856), LanUtil.GetLanStr(characterConfig.Name), playerLevel);
		
		damageLabel.text = string.Format(LanUtil.GetLanStr(4683), damageInfo.CharacterHp);
	}

	void OnCloseClick() {
		_selfOpenClosePanel.ClosePanel();
	}
}
