/// <summary> 条件奖励任务状态 </summary>
public enum CondtionRewardMissionStatus {
	NotComplete = 0,
	Completed = 1,
	Rewarded = 2,
	NotFinish = 0,
	Finished = 1,
}
