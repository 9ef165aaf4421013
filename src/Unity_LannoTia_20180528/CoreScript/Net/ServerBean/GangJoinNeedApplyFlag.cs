/// <summary> 入帮是否需要申请 </summary>
public enum GangJoinNeedApplyFlag {
	Need = 1,
}
