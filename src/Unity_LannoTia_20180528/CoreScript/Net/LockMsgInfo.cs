/// <summary> 锁屏消息: 发出后等待服务器返回的请求 </summary>
public class LockMsgInfo {
	private System.Type _msgType;
	/// <summary>
	/// Time.unscaledTime at sending; Update's timeout check measures from it.
	/// </summary>
	private float _sendTime;
	/// <summary>
	/// Matched against the answer number in server frames; numbering starts at 1 on each
	/// connection, so a push's 0 never matches.
	/// </summary>
	private int _requestNumber;

	public LockMsgInfo(System.Type msgType, float sendTime, int requestNumber) {
		_msgType = msgType;
		_sendTime = sendTime;
		_requestNumber = requestNumber;
	}

	public System.Type MsgType {
		get { return _msgType; }
	}

	public float SendTime {
		get { return _sendTime; }
	}

	/// <summary> 请求在这次连接中的序号, 服务器的回复帧带着它 </summary>
	public int RequestNumber {
		get { return _requestNumber; }
	}
}
