/*
 * Carries a relationship notice: a request type, a control type and the sending player's name. The
 * request type travels as an int and is cast back to RelationshipRequestType on read. An int
 * outside the enum's declared values therefore still yields an enum value rather than an error.
 * The name string is written and read last, after both ints.
 */
using System.IO;

public class ResRelationshipPlayerNoticeMessage : Message {
	private RelationshipRequestType _relationType;
	private int _relationControlType;
	private string _fromPlayerName;
	public ResRelationshipPlayerNoticeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, (int)_relationType);
		SerializeUtils.WriteInt(stream, _relationControlType);
		SerializeUtils.WriteString(stream, _fromPlayerName);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_relationType = (RelationshipRequestType)SerializeUtils.ReadInt(stream);
		_relationControlType = SerializeUtils.ReadInt(stream);
		_fromPlayerName = SerializeUtils.ReadString(stream);
	}

	public RelationshipRequestType RelationType {
		get { return _relationType; }
		set { _relationType = value; }
	}

	public int RelationControlType {
		get { return _relationControlType; }
		set { _relationControlType = value; }
	}

	public string FromPlayerName {
		get { return _fromPlayerName; }
		set { _fromPlayerName = value; }
	}

	public override int GetId() {
		return 223105;
	}
}
