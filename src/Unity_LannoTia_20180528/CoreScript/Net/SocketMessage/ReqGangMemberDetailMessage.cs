/*
 * Asks about one gang member, whose long player id is the only field in the stream.
 */
using System.IO;

public class ReqGangMemberDetailMessage : Message {
	private long _playerId;
	public ReqGangMemberDetailMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public override int GetId() {
		return 160114;
	}
}
