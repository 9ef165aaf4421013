/*
 * Carries the server open time as a single long, written and read as the only value, with a
 * constant message id.
 */
using System.IO;

public class ResServerInfoMessage : Message {
	private long _serverOpenTime; // 开服时间
	public ResServerInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _serverOpenTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_serverOpenTime = SerializeUtils.ReadLong(stream);
	}

	public long ServerOpenTime {
		get { return _serverOpenTime; }
		set { _serverOpenTime = value; }
	}

	public override int GetId() {
		return 100105;
	}
}
