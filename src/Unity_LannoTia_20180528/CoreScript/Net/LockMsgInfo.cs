/// <summary> 锁屏消息: 发出后等待服务器返回的请求 </summary>
public class LockMsgInfo {
	private System.Type _msgType;
	private float _sendTime;

	/// <summary>
	/// Pairs a request's message type with the time it was sent; both are fixed at construction.
	/// </summary>
	public LockMsgInfo(System.Type msgType, float sendTime) {
		_msgType = msgType;
		_sendTime = sendTime;
	}

	public System.Type MsgType {
		get { return _msgType; }
	}

	public float SendTime {
		get { return _sendTime; }
	}
}
