/// <summary> 聊天内容类型 </summary>
public enum ChatContentType {
	Text = 0,
	Voice = 1,
}
