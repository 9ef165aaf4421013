/*
 * Asks to add a player by id, sending a relationship-type int and then a long player id, and
 * Deserialize mirrors Serialize's order.
 */
using System.IO;

public class ReqAddRelationshipPlayerMessage : Message {
	private int _relationshipType;
	private long _playerId;
	public ReqAddRelationshipPlayerMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _relationshipType);
		// The id is written as a long, so the reader must use ReadLong here to stay in step with
		// the stream.
		SerializeUtils.WriteLong(stream, _playerId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_relationshipType = SerializeUtils.ReadInt(stream);
		_playerId = SerializeUtils.ReadLong(stream);
	}

	public int RelationshipType {
		get { return _relationshipType; }
		set { _relationshipType = value; }
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public override int GetId() {
		return 223202;
	}
}
