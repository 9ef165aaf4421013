/// <summary> 服务器错误码 </summary>
public enum Error {
	GetResourceUpdateReward_Ok = 0,
	GetResourceUpdateReward_AlreadyGet = 1,
}
