/// <summary> 资源更新奖励状态 </summary>
public enum ResourceUpdateReward {
	CanReceive = 0,
}
