/*
 * Fills one row of a gang-instance damage ranking from a damage record and its list position. Init
 * adds up the configured Hp of every monster in the activity's level and shows the record's Hp as
 * a fraction of that total. It also shows the rank, the challenge count and, for ranks covered by
 * the activity's RankReward list, an extra reward. Players still in the gang show live member data
 * and open a detail panel on click; other players show placeholder text and a tip.
 */
using UnityEngine;

public class DamageRankingInfo : MonoBehaviour {

	public CharacterHeadIcon headIcon;
	public UILabel playerNameAndLevelLabel;
	
	public UILabel fightPowerLabel;
	public UILabel totalDamageLabel;
	public UILabel extraRewardLabel;
	public UILabel extraRewardRootLabel;
	public UILabel rankLabel;

	public UILabel totalChallengeTimes;

	public OpenClosePanel singlePanel;

	/// <summary>
	/// Zero-based position set by Init; it is displayed as _index + 1 and selects the RankReward
	/// entry.
	/// </summary>
	int _index;
	public int Index {
		get {
			return _index;
		}
	}

	long _playerId;

	/// <summary>
	/// Set by Init; OnClick uses it to choose between opening the detail panel and showing a tip.
	/// </summary>
	bool _isExistGangMember;

	void Awake() {
		// Missing bindings are only reported, and only when Global.DEBUG is set; Awake carries on
		// either way.
		if (headIcon == null || playerNameAndLevelLabel == null || fightPowerLabel == null || totalDamageLabel == null
		    || extraRewardLabel == null || singlePanel == null || extraRewardRootLabel == null
			|| rankLabel == null ||totalChallengeTimes == null) {
			if (Global.DEBUG) {
				Debug.LogError("DamageRankingInfo component not bind!");
			}
		}
	}

	void OnClick() {
		if (_isExistGangMember)
		{
			// The stored player id is passed as the open parameter, and DamageRankingSingleInfo
			// casts that parameter back to long.
			singlePanel.Open(false, _playerId);
		}
		else
		{
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(4854));
		}
	}

	public void Init(int activityId, GangInstanceDamageInfo info, int index) {
		_index = index; 
		_playerId = info.PlayerId;

		//算总血量
		ConfigManager configMgr = Singleton<ConfigManager>.Instance;
		int levelId = configMgr.GangInstancesConfig.GetConfigById(activityId).LevelId;
		MonsterInLevelConfig monsterInLevelConfig = configMgr.MonsterInLevelConfig.GetConfigById(levelId);
		int[] monsterIdArr = monsterInLevelConfig.MonsterId;

		long allHp = 0L;
		// The total is accumulated as a long over each monster's configured Hp; for example,
		// monsters with 3000 and 2000 Hp give 5000.
		for (int i = 0; i < monsterIdArr.Length; i++) {
			MonsterConfig monsterConfig = configMgr.MonsterConfig.GetConfigById(monsterIdArr[i]);
			allHp += monsterConfig.Hp;
		}

		GangManager gangMgr = Singleton<GameManager>.Instance.GangMgr;
		_isExistGangMember = gangMgr.IsGangMemberExist(_playerId);
		// Members use live gang data for the head, name/level and fight power; non-members fall
		// back to the character fields stored in the damage record.
		if (_isExistGangMember)
		{
			GangMemberInfo memberInfo = gangMgr.GetGangMemberInfoByPlayerID(_playerId);

			headIcon.UpdateHead(memberInfo.Character, memberInfo.StageLevel, memberInfo.GrowthLevel, true);
			playerNameAndLevelLabel.text = string.Format(LanUtil.GetLanStr(4856), memberInfo.Name, memberInfo.Level);
			fightPowerLabel.text = string.Format(LanUtil.GetLanStr(4643),memberInfo.FightPower);
		}
		else
		{
			headIcon.UpdateHead(info.CharacterId, info.CharacterStageLevel, info.CharacterGrowthLevel, false);
			playerNameAndLevelLabel.text = LanUtil.GetLanStr(4854);
			fightPowerLabel.text = LanUtil.GetLanStr(4855);
		}
		

		// For example, a record Hp of 1250 against a total of 5000 gives 0.25; the language string
		// decides how that fraction is displayed.
		float damagePer = (float)info.Hp / (float) allHp;
		
		totalDamageLabel.text = string.Format(LanUtil.GetLanStr(4681), damagePer);
		
		int[] extraRewardList = configMgr.GangInstancesConfig.GetConfigById(activityId).RankReward;
		// Only the first RankReward.Length ranks get an extra reward. With 3 entries, indexes 0 to
		// 2 show it and index 3 hides the root label.
		bool shouldShow = (_index < extraRewardList.Length) ;

		if (shouldShow)
		{
			extraRewardLabel.text = string.Format(LanUtil.GetLanStr(4682), extraRewardList[_index]);
		}

		extraRewardRootLabel.gameObject.SetActive(shouldShow);

		rankLabel.text = string.Format(LanUtil.GetLanStr(4719), _index + 1);

		totalChallengeTimes.text = string.Format(LanUtil.GetLanStr(4720), info.ChallengeNum);
	}
	
}
