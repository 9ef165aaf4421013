/// <summary> 活动奖励状态 </summary>
public enum CampRewardState {
	NotReach = 0, // 未达成
	Reached = 1, // 可领取
	Rewarded = 2, // 已领取
	Forbid = 3,
	OverDue = 4, // 已过期
	TimeNotReach = 5, // 时间未到
	Not_Reach = 0,
	Not_reach = 0,
	UnReach = 0,
	NotReached = 0,
	CanReward = 1,
}
