/*
 * Reports a name change as a long player id followed by a string name, read back in that same
 * order.
 */
using System.IO;

public class ResRelationshipPlayerChangeNameMessage : Message {
	private long _playerId;
	private string _playerName;
	public ResRelationshipPlayerChangeNameMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The id is read first as a long, matching the write, before the string.
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public override int GetId() {
		return 223207;
	}
}
