/*
 * Carries one change to a related player as three values: a long player id, then an int type and
 * an int value, written and read in that order. Type and value are passed through without any
 * range check, and each property wraps one field unchanged.
 */
using System.IO;

public class ResRelationshipPlayerInfoChangeMessage : Message {
	private long _playerId;
	private int _type;
	private int _value;
	public ResRelationshipPlayerInfoChangeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _value);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_type = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}

	public override int GetId() {
		return 223106;
	}
}
