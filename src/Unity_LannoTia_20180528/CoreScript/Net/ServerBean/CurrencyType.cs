/// <summary> 货币类型 </summary>
public enum CurrencyType {
	None = 0,
	Soul = 1, // 魂石
	Gold = 2, // 金币
	ArenaPoint = 3,
	SoulTrialPoint = 4,
	GangContributePoint = 5,
	RankPoint = 6,
	WorldBossPoint = 7,
}
