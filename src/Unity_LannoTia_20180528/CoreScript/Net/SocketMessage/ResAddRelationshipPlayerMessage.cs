/*
 * Carries a result code, a relationship type and one RelationshipPlayer bean under id 223102. All
 * three are written and read in that order.
 */
using System.IO;

public class ResAddRelationshipPlayerMessage : Message {
	private int _result;
	private int _relationshipType;
	/// <summary>
	/// Has no initializer, so it is null until Deserialize or the Player setter assigns it.
	/// </summary>
	private RelationshipPlayer _player;
	public ResAddRelationshipPlayerMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _relationshipType);
		SerializeUtils.WriteBean(stream, _player);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_relationshipType = SerializeUtils.ReadInt(stream);
		_player = SerializeUtils.ReadBean<RelationshipPlayer>(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int RelationshipType {
		get { return _relationshipType; }
		set { _relationshipType = value; }
	}

	public RelationshipPlayer Player {
		get { return _player; }
		set { _player = value; }
	}

	public override int GetId() {
		return 223102;
	}
}
