/// <summary> 网络消息事件 </summary>
public static class MessageEvent {
	public delegate void MessageDelegate(Message message);
}
