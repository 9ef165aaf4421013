/*
 * Three ints make up the payload: system type, error type and error id. Both sides handle them in
 * that fixed order, and since only position tells them apart, swapping the order on one side would
 * silently mix the values up.
 */
using System.IO;

/// <summary> 某个系统(SystemType)的某个操作(请求消息id)失败的错误号(MessageError) </summary>
public class ResErrorMessage : Message {
	private int _systemType;
	private int _errorType;
	private int _errorId;
	public ResErrorMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _systemType);
		SerializeUtils.WriteInt(stream, _errorType);
		SerializeUtils.WriteInt(stream, _errorId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_systemType = SerializeUtils.ReadInt(stream);
		_errorType = SerializeUtils.ReadInt(stream);
		_errorId = SerializeUtils.ReadInt(stream);
	}

	public int SystemType {
		get { return _systemType; }
		set { _systemType = value; }
	}

	public int ErrorType {
		get { return _errorType; }
		set { _errorType = value; }
	}

	public int ErrorId {
		get { return _errorId; }
		set { _errorId = value; }
	}

	/// <summary>
	/// Fixed id for this message type; it does not depend on any field value.
	/// </summary>
	public override int GetId() {
		return 101104;
	}
}
