/*
 * Targets another player by a long id, so the stream uses WriteLong and ReadLong for its single
 * field.
 */
using System.IO;

/// <summary> 打劫玩家的镖车 </summary>
public class ReqEscortRobMessage : Message {
	private long _playerId;
	public ReqEscortRobMessage() {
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
		return 259107;
	}
}
