/*
 * Keeps one TCP connection to the game server: a background thread connects and reads frames, then
 * queues each result as an action that Update runs on the main thread, where the shared state is
 * changed. Each connection gets a fresh _connectionId, and notices from an older thread are
 * dropped. Requests are numbered from 1 on each connection. Those sent as lock messages wait in
 * _lockMsgs until a frame answers their number or they time out, and the lock status event reports
 * the changes. Messages that cannot be sent are kept with their lock flag until resent or cleared.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;

/// <summary>
/// 游戏服务器TCP连接.
/// 每帧: int 长度(其后的字节数) + int 消息id + 消息体, 大端序; 服务器发来的帧在消息id后还有 int 所回复请求的序号(推送为0).
/// 后台线程连接和接收, 收到的消息在主线程的 Update 中触发 Protocol 的事件.
/// </summary>
public class UnityNetWork : Singleton<UnityNetWork> {
	/// <summary>
	/// Seconds of Time.unscaledTime; each Update call times out at most one waiting request.
	/// </summary>
	private const float LOCK_MSG_TIME_OUT = 10f; // 锁屏消息等待返回的最长时间

	public event Callback OnConnectedEvent;
	public event Callback<bool> OnNetDropedEvent; // 参数: 是否有未发出的消息
	public event Callback<LockMsgStatus> OnLockMsgStatusChangeEvent;
	public event Callback<LockMsgInfo> OnLockMsgTimeOutEvent;

	private Protocol _protocol = new Protocol();
	private string _ipAddress = string.Empty;
	private int _port;
	private NetState _curNetState = NetState.Disconnected;
	private int _receivedMessageCount;
	private int _sentMessageCount; // 这次连接发出的消息数, 即最后一个请求的序号

	private TcpClient _client;
	private NetworkStream _stream;
	private int _connectionId; // 每次连接加一, 旧连接线程的通知被忽略
	/// <summary>
	/// Filled by background threads and drained by Update; every access holds a lock on the queue
	/// itself.
	/// </summary>
	private Queue<Action> _mainThreadActions = new Queue<Action>();

	/// <summary>
	/// Each unsent message with its lock flag; drops and stops keep it, and only
	/// ResendFailedToSendMessage and ClearFailedToSendMessage empty it.
	/// </summary>
	private List<KeyValuePair<Message, bool>> _failedToSendMessages = new List<KeyValuePair<Message, bool>>();
	/// <summary>
	/// Entries are added in sending order, so index 0 is the oldest, which Update's timeout check
	/// relies on.
	/// </summary>
	private List<LockMsgInfo> _lockMsgs = new List<LockMsgInfo>();
	private LockMsgStatus _lockMsgStatus = LockMsgStatus.Unlock;

	public Protocol Protocol {
		get { return _protocol; }
	}

	public string IPAddress {
		get { return _ipAddress; }
		set { _ipAddress = value; }
	}

	public int Port {
		get { return _port; }
		set { _port = value; }
	}

	public NetState CurNetState {
		get { return _curNetState; }
	}

	public int ReceivedMessageCount {
		get { return _receivedMessageCount; }
	}

	public int FailedToSendMessageCount {
		get { return _failedToSendMessages.Count; }
	}

	public void StartNetWork() {
		if (_curNetState == NetState.Connecting || _curNetState == NetState.Connected) {
			return;
		}
		// Closing first bumps _connectionId, so the id captured below belongs to this attempt and
		// notices from an earlier connection's thread are ignored.
		CloseConnection();
		_curNetState = NetState.Connecting;
		int connectionId = _connectionId;
		// Address and port are copied so later changes to the properties do not reach the running
		// thread.
		string ipAddress = _ipAddress;
		int port = _port;
		Thread thread = new Thread(() => ConnectAndReceive(connectionId, ipAddress, port));
		thread.IsBackground = true;
		thread.Name = "UnityNetWork";
		thread.Start();
	}

	public void StopNetWork() {
		CloseConnection();
		_curNetState = NetState.Disconnected;
		ClearLockMsg();
	}

	public void SendMessage(Message message, bool isLockMsg = true) {
		// While connecting, dropped or stopped, the message is only kept: it is not sent and gets
		// no request number.
		if (_curNetState != NetState.Connected) {
			_failedToSendMessages.Add(new KeyValuePair<Message, bool>(message, isLockMsg));
			return;
		}

		MemoryStream body = new MemoryStream();
		message.Serialize(body);
		MemoryStream frame = new MemoryStream();
		// The length counts the id's 4 bytes plus the body, so a 10-byte body gives 14, followed
		// by the id and the body.
		SerializeUtils.WriteInt(frame, (int)body.Length + 4);
		SerializeUtils.WriteInt(frame, message.GetId());
		body.WriteTo(frame);
		try {
			frame.WriteTo(_stream);
		} catch (Exception e) {
			if (Global.DEBUG) {
				Debug.LogWarning("Send message failed: " + e.Message);
			}
			_failedToSendMessages.Add(new KeyValuePair<Message, bool>(message, isLockMsg));
			// Passes the current id, so the drop is handled at once: the connection closes, locks
			// clear, and the drop event reports true because this message is now queued.
			OnDroped(_connectionId);
			return;
		}

		// Counted only after a successful write, so the numbers follow the frames the server
		// actually received: the first request on a connection is 1.
		_sentMessageCount++;
		if (isLockMsg) {
			_lockMsgs.Add(new LockMsgInfo(message.GetType(), Time.unscaledTime, _sentMessageCount));
			SetLockMsgStatus(LockMsgStatus.Lock);
		}
	}

	public void ResendFailedToSendMessage() {
		// Copied and cleared first because SendMessage appends to this same list when it still
		// cannot send; the original order is kept.
		List<KeyValuePair<Message, bool>> messages = new List<KeyValuePair<Message, bool>>(_failedToSendMessages);
		_failedToSendMessages.Clear();
		foreach (KeyValuePair<Message, bool> message in messages) {
			SendMessage(message.Key, message.Value);
		}
	}

	public void ClearFailedToSendMessage() {
		_failedToSendMessages.Clear();
	}

	private void Update() {
		while (true) {
			Action action;
			// The lock is held only to dequeue, and the action runs outside it, so the reading
			// thread can keep enqueuing meanwhile.
			lock (_mainThreadActions) {
				if (_mainThreadActions.Count == 0) {
					break;
				}
				action = _mainThreadActions.Dequeue();
			}
			action();
		}

		// Only the oldest waiting request is checked, so one sent at 5 s times out on the first
		// Update after 15 s. The status goes to TimeOut and stays there while others still wait,
		// then returns to Unlock when the list empties.
		if (_lockMsgs.Count > 0 && Time.unscaledTime - _lockMsgs[0].SendTime > LOCK_MSG_TIME_OUT) {
			LockMsgInfo lockMsgInfo = _lockMsgs[0];
			_lockMsgs.RemoveAt(0);
			SetLockMsgStatus(LockMsgStatus.TimeOut);
			if (OnLockMsgTimeOutEvent != null) {
				OnLockMsgTimeOutEvent(lockMsgInfo);
			}
			if (_lockMsgs.Count == 0) {
				SetLockMsgStatus(LockMsgStatus.Unlock);
			}
		}
	}

	protected override void OnDestroy() {
		// Closing the socket makes the reading thread's Read fail, which ends that thread; its
		// queued drop notice then carries an old id and is ignored.
		StopNetWork();
		base.OnDestroy();
	}

	// 后台线程: 连接并循环读取消息帧
	private void ConnectAndReceive(int connectionId, string ipAddress, int port) {
		// Any failure, whether connecting or reading, ends the thread and queues a drop for this
		// connection id.
		try {
			TcpClient client = new TcpClient();
			client.NoDelay = true;
			client.Connect(ipAddress, port);
			NetworkStream stream = client.GetStream();
			RunOnMainThread(() => OnConnected(connectionId, client, stream));

			while (true) {
				int length = ReadFrameInt(stream);
				int id = ReadFrameInt(stream);
				// 0 for a push; otherwise the number of the request this frame answers.
				int answered = ReadFrameInt(stream);
				// The length counts the id, the answer number and the body, so the body is length
				// - 8 bytes; a length under 8 gives a negative size, which throws and is handled
				// as a drop.
				byte[] body = new byte[length - 8];
				ReadFully(stream, body);
				RunOnMainThread(() => OnReceived(connectionId, id, answered, body));
			}
		} catch (Exception e) {
			if (Global.DEBUG) {
				Debug.LogWarning(string.Format("Net connection {0}:{1} closed: {2}", ipAddress, port, e.Message));
			}
			RunOnMainThread(() => OnDroped(connectionId));
		}
	}

	private void RunOnMainThread(Action action) {
		lock (_mainThreadActions) {
			_mainThreadActions.Enqueue(action);
		}
	}

	private static int ReadFrameInt(Stream stream) {
		byte[] bytes = new byte[4];
		ReadFully(stream, bytes);
		return SerializeUtils.ReadInt(new MemoryStream(bytes));
	}

	private static void ReadFully(Stream stream, byte[] buffer) {
		int offset = 0;
		while (offset < buffer.Length) {
			int read = stream.Read(buffer, offset, buffer.Length - offset);
			// Read returns 0 once the peer has closed, and throwing here sends that into the
			// thread's drop path.
			if (read <= 0) {
				throw new EndOfStreamException("Connection closed by server");
			}
			offset += read;
		}
	}

	private void OnConnected(int connectionId, TcpClient client, NetworkStream stream) {
		// A connect that finishes after StopNetWork or a newer StartNetWork is closed and
		// forgotten.
		if (connectionId != _connectionId) {
			client.Close();
			return;
		}
		_client = client;
		_stream = stream;
		// Request numbers restart with each connection, matching the per-connection numbering of
		// answers.
		_sentMessageCount = 0;
		_curNetState = NetState.Connected;
		if (OnConnectedEvent != null) {
			OnConnectedEvent();
		}
	}

	private void OnReceived(int connectionId, int id, int answered, byte[] body) {
		if (connectionId != _connectionId) {
			return;
		}
		// Counted for every frame of the current connection, including frames with unknown ids.
		_receivedMessageCount++;
		// The lock is released before the id is checked, so even a reply with an unknown id ends
		// the wait.
		int lockIndex = _lockMsgs.FindIndex(lockMsg => lockMsg.RequestNumber == answered);
		if (lockIndex >= 0) {
			_lockMsgs.RemoveAt(lockIndex);
			if (_lockMsgs.Count == 0) {
				SetLockMsgStatus(LockMsgStatus.Unlock);
			}
		}

		Message message = _protocol.CreateMessage(id);
		if (message == null) {
			if (Global.DEBUG) {
				Debug.LogWarning("Unknown message id: " + id);
			}
			return;
		}
		message.Deserialize(new MemoryStream(body));
		_protocol.DispatchMessage(message);
	}

	private void OnDroped(int connectionId) {
		if (connectionId != _connectionId) {
			return;
		}
		CloseConnection();
		_curNetState = NetState.Droped;
		// Requests waiting on the lost connection can no longer be answered, so they are discarded
		// and the status returns to Unlock.
		ClearLockMsg();
		if (OnNetDropedEvent != null) {
			OnNetDropedEvent(FailedToSendMessageCount > 0);
		}
	}

	private void CloseConnection() {
		// Incremented even when no client exists, which invalidates a thread that is still
		// connecting.
		_connectionId++;
		if (_client != null) {
			_client.Close();
			_client = null;
			_stream = null;
		}
	}

	private void ClearLockMsg() {
		_lockMsgs.Clear();
		SetLockMsgStatus(LockMsgStatus.Unlock);
	}

	private void SetLockMsgStatus(LockMsgStatus status) {
		// Listeners hear only real changes, so several lock sends in a row raise a single Lock
		// event.
		if (_lockMsgStatus == status) {
			return;
		}
		_lockMsgStatus = status;
		if (OnLockMsgStatusChangeEvent != null) {
			OnLockMsgStatusChangeEvent(status);
		}
	}
}
