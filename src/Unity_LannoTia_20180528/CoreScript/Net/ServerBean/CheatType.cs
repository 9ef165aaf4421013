/// <summary> 作弊类型, 大于BattleCommand的每次都上报 </summary>
public enum CheatType {
	BattleCommand = 0,
	SpeedHack = 1,
	MemoryCheat = 2,
	ObscuredCheating = 3,
}
