/*
 * Sends a string uid and then an int defend flag, and Deserialize reads them in the same order.
 */
using System.IO;

public class ReqIchigoBallClickMessage : Message {
	/// <summary>
	/// Starts as an empty string rather than null, unlike the other string fields in this set.
	/// </summary>
	private string _uid = string.Empty;
	private int _isDefend;
	public ReqIchigoBallClickMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _uid);
		SerializeUtils.WriteInt(stream, _isDefend);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_uid = SerializeUtils.ReadString(stream);
		_isDefend = SerializeUtils.ReadInt(stream);
	}

	public string Uid {
		get { return _uid; }
		set { _uid = value; }
	}

	public int IsDefend {
		get { return _isDefend; }
		set { _isDefend = value; }
	}

	public override int GetId() {
		return 315202;
	}
}
