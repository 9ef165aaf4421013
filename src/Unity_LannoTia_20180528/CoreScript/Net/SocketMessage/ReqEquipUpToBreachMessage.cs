/*
 * Names an equipment piece on a character by sending the character id and then the equipment id as
 * two ints.
 */
using System.IO;

public class ReqEquipUpToBreachMessage : Message {
	private int _characterId;
	private int _equipmentId;
	public ReqEquipUpToBreachMessage() {
	}

	/// <summary>
	/// Swapping these two writes without swapping the matching reads would put each id into the
	/// other's field.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _equipmentId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_equipmentId = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int EquipmentId {
		get { return _equipmentId; }
		set { _equipmentId = value; }
	}

	public override int GetId() {
		return 216202;
	}
}
