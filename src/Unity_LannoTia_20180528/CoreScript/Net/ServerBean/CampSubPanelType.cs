/// <summary> 活动子面板类型 </summary>
public enum CampSubPanelType {
	/// <summary>
	/// Values are explicit; renumbering a member changes what it matches.
	/// </summary>
	None = 0,
	System = 1,
	Announcement = 2,
	MultipleReward = 3,
	MultipleExchange = 4,
	rechargeWelfare = 5,
	touzifanli = 6,
	laofuFanLi = 7,
}
