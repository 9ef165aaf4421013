/// <summary> 服务器返回的错误id </summary>
public enum MessageError {
	PLAYER_OFFLINE_OR_NOT_EXIST = 1, // 玩家不在线或不存在
}
