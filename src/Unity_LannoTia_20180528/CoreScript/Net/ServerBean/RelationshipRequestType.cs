/// <summary> 好友请求类型 </summary>
public enum RelationshipRequestType {
	ADD_FRIEND = 1,
}
