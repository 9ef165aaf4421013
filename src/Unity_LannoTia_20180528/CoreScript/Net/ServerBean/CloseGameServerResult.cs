/// <summary> 服务器断开原因 </summary>
public enum CloseGameServerResult {
	CloseServer = 0, // 停服
	AccountConflicting = 1, // 账号在别处登录
	BannedAccount = 2, // 封号
}
