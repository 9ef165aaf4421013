/*
 * Fills one achievement row from its config and the player's achievement info, and handles the
 * row's reward button. UpdateAchievement looks up the config by id and stores the id only when
 * that config exists. It then sets the cup icon, the texts, the status-dependent backgrounds and
 * buttons, the progress bar and the reward item. OnGetReward later reuses the stored id to ask the
 * achievement manager whether a reward can be claimed. Depending on the answer it sends the
 * request, opens the target system or shows a tip, so UpdateAchievement must have run before the
 * row is clicked.
 */
using UnityEngine;

public class AchievementItem : MonoBehaviour {
	public UISprite notReachBackSpr;
	public UISprite waitFinishSpr;
	public UIButton goBtn;
	public UISprite reachedBackSpr;
	public UIButton receiveBtn;
	public UISprite receivedSpr;
	
	public UISprite cupSpr;
	public UILabel achievementName;
	public UILabel achievementDesc;
	public UILabel progressLabel;
	public UISprite progressSpr;
	
	public ItemIconInfo rewardItemIcon;
	public UILabel rewardCount;
	public UILabel rewardLabel;
	
	/// <summary>
	/// Id of the achievement this row last displayed; it stays 0 until UpdateAchievement finds a
	/// config, and the panel reads it to match rows to change notifications.
	/// </summary>
	int _achievementId;
	public int AchievementId { get { return _achievementId; } }
	
	void Awake() {
		// Only logs a debug warning when any inspector reference is missing; nothing else happens
		// here.
		if(notReachBackSpr == null
		   || waitFinishSpr == null
		   || goBtn == null
		   || reachedBackSpr == null
		   || receiveBtn == null
		   || receivedSpr == null
		   || cupSpr == null
		   || achievementName == null
		   || achievementDesc == null
		   || progressLabel == null
		   || progressSpr == null
		   || rewardItemIcon == null
		   || rewardLabel == null
		   || rewardCount == null) {
			if(Global.DEBUG)
				Debug.LogWarning("AchievementItem bind error");
			return;
		}
	}
	
	public void UpdateAchievement(int id) {
		AchievementConfig achievementConfig = Singleton<ConfigManager>.Instance.AchievementConfig.GetConfigById(id);
		// An unknown id returns before _achievementId or any widget is touched, so the row keeps
		// showing its previous achievement.
		if(achievementConfig == null)
			return;
		_achievementId = id;
		
		// The cup icon is chosen by the achievement's difficulty through the icon config.
		int iconId = Singleton<ConfigManager>.Instance.IconConfig.GetIconId(IconSystemId.Achievement,achievementConfig.Difficulty);
		ResourceConfig resConfig;
		var resource = ResourceConfig.GetResource(ResourceConfig.ResourceType.Icon,iconId,out resConfig);
		if (resource != null)
		{
			var atlas = resConfig.IconAtlas;
			// The atlas is switched only when it contains the sprite, but the sprite name is
			// assigned either way.
			if (atlas.ContainsSprite(resource.iconSprite))
			{
				cupSpr.atlas = resConfig.IconAtlas;
			}

			cupSpr.spriteName = resource.iconSprite;
		}
		achievementDesc.text = LanUtil.GetLanStr(achievementConfig.Desc);
		achievementName.text = LanUtil.GetLanStr(achievementConfig.Name);
		
		AchievementInfo info = Singleton<GameManager>.Instance.AchievementMgr.GetAchievementInfo(id);
		var status = (CondtionRewardMissionStatus)info.Status;
		// Status selects one visual state: NotFinish shows the plain background plus the go button
		// or the waiting sprite (see below); Finished shows the reached background and the receive
		// button; Rewarded shows the received sprite.
		notReachBackSpr.gameObject.SetActive(status == CondtionRewardMissionStatus.NotFinish);
		// The go button replaces the waiting sprite only when the config names a target system to
		// jump to.
		goBtn.gameObject.SetActive(status == CondtionRewardMissionStatus.NotFinish && achievementConfig.TargetSystem.systemType != SystemOpenLogger.SystemType.None);
		waitFinishSpr.gameObject.SetActive(status == CondtionRewardMissionStatus.NotFinish && achievementConfig.TargetSystem.systemType == SystemOpenLogger.SystemType.None);
		reachedBackSpr.gameObject.SetActive(status == CondtionRewardMissionStatus.Finished);
		receiveBtn.gameObject.SetActive(status == CondtionRewardMissionStatus.Finished);
		receivedSpr.gameObject.SetActive(status == CondtionRewardMissionStatus.Rewarded);
		
		int currentValue = info.Value;
		// For compare types 0 and -1 the stored value is replaced by a flag from the status: 1
		// when Finished or Rewarded, otherwise 0.
		if(achievementConfig.Condition.compareType == 0 || achievementConfig.Condition.compareType == -1) {
			currentValue = status == CondtionRewardMissionStatus.Finished || status == CondtionRewardMissionStatus.Rewarded ? 1 : 0;	
		}
		
		int totalValue = achievementConfig.Condition.GetTargetCount();
		// Example: value 3 against a target of 10 gives fillAmount 0.3, and the label is formatted
		// with 3 and 10.
		float progress = ((float)currentValue / (float)totalValue);
		
		progressSpr.fillAmount = progress;
		progressLabel.text = string.Format(LanUtil.GetLanStr(3501), currentValue, totalValue);
		
		RewardItem ri = achievementConfig.RewardItem;
		ItemConfig itemConfig = Singleton<ConfigManager>.Instance.Item.GetConfigById(ri.itemId);
		// Without an item config the reward widgets keep their previous contents.
		if(itemConfig == null)
			return;
		rewardItemIcon.SetItem(itemConfig.ItemID);
		rewardLabel.text = LanUtil.GetLanStr(itemConfig.ItemName);
		rewardCount.text = string.Format(LanUtil.GetLanStr(3506), ri.itemCount);
	}
	
	/// <summary>
	/// Maps the four special reward kinds to fixed language ids and returns -1 for any other kind.
	/// </summary>
	int GetSpecLanID(AchievementSpecReward id) {
		int specLanID = -1;
		switch(id) {
			case AchievementSpecReward.Exp:
				specLanID = 3502;
				break;
			case AchievementSpecReward.Gold:
				specLanID = 3503;
				break;
			case AchievementSpecReward.Linzi:
				specLanID = 3504;
				break;
			case AchievementSpecReward.Soul:
				specLanID = 3505;
				break;
			default:
				specLanID = -1;
				break;
		}
		
		return specLanID;
	}
	
	/// <summary>
	/// CanReward sends the reward request. NotFinish opens the target system when one is configured
	/// and a main scene UI manager exists, or otherwise shows tip 3507. Rewarded shows tip 3508,
	/// and any other result does nothing.
	/// </summary>
	public void OnGetReward() {
		AchievementMgr mgr = Singleton<GameManager>.Instance.AchievementMgr;
		AchievementRewardCheck checkResult = mgr.CanReward(_achievementId);
		
		if(checkResult == AchievementRewardCheck.CanReward) {
			mgr.ReqAchievementRewardMsg(_achievementId);	
		} else if(checkResult == AchievementRewardCheck.NotFinish) {
			AchievementConfig config = Singleton<ConfigManager>.Instance.AchievementConfig.GetConfigById(_achievementId);
			if(config != null && config.TargetSystem.systemType != SystemOpenLogger.SystemType.None){
				var mainUIMgr = SceneSingleton<MainSceneUIManager>.Instance;
				if(mainUIMgr != null){
					mainUIMgr.OpenTargetSystem(config.TargetSystem);
				}	
			}
			else{
				Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3507));
			}
			
		} else if(checkResult == AchievementRewardCheck.Rewarded){
			Singleton<AlertMgr>.Instance.OpenSimpleTips(LanUtil.GetLanStr(3508));
		}
	}
}
