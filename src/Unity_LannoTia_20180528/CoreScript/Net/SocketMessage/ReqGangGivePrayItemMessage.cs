/*
 * Gives an item toward another member's prayer; that member's id is the only field in the stream,
 * a long.
 */
using System.IO;

public class ReqGangGivePrayItemMessage : Message {
	private long _playerId; // 祈愿的成员
	public ReqGangGivePrayItemMessage() {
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
		return 160116;
	}
}
