/// <summary> 创建角色结果 </summary>
public enum CreatePlayerResult {
	Success = 0,
	ExistName = 1, // 名字已存在
	IllegalCharacter = 2, // 名字含非法字符
	UnknowError = 3,
}
