/*
 * Asks to add a player by name, sending a relation-type int and then a string name, which are read
 * back in the same order.
 */
using System.IO;

public class ReqAddRelationshipPlayerByNameMessage : Message {
	private int _relationType;
	private string _playerName;
	public ReqAddRelationshipPlayerByNameMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _relationType);
		// The name comes after the int, so Deserialize must read the int first to reach the
		// string.
		SerializeUtils.WriteString(stream, _playerName);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_relationType = SerializeUtils.ReadInt(stream);
		_playerName = SerializeUtils.ReadString(stream);
	}

	public int RelationType {
		get { return _relationType; }
		set { _relationType = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public override int GetId() {
		return 223206;
	}
}
