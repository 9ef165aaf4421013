/// <summary> 成就状态 </summary>
public enum AchievementState {
	Unfinish = 0,
	Finished = 1,
	Rewarded = 2,
}
