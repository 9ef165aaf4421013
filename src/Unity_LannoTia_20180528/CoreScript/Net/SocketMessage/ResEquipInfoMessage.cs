/*
 * Carries a character id together with a list of EquipInfo beans. Serialize writes the id, then a
 * short count, then each bean, and Deserialize reads them back in the same order.
 */
using System.Collections.Generic;
using System.IO;

public class ResEquipInfoMessage : Message {
	private int _characterId;
	/// <summary>
	/// Deserialize appends to this list rather than replacing it, so reuse an instance only while
	/// the list is still empty.
	/// </summary>
	private List<EquipInfo> _equips = new List<EquipInfo>();
	public ResEquipInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteShort(stream, (short)_equips.Count);
		foreach (EquipInfo i__equips in _equips) {
			SerializeUtils.WriteBean(stream, i__equips);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		int _equips_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _equips_length; i++) {
			_equips.Add(SerializeUtils.ReadBean<EquipInfo>(stream));
		}
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public List<EquipInfo> GetEquips() {
		return _equips;
	}
	public void SetEquips(List<EquipInfo> equips) {
		_equips = equips;
	}

	public override int GetId() {
		return 216101;
	}
}
