/*
 * Describes one piece of equipment by id, level and stage, serialized as three ints in that order.
 * A reader that swapped any two would silently load one value into another, because nothing in the
 * stream labels the values.
 */
using System.IO;

/// <summary> 装备 </summary>
public class EquipInfo : IMessageSerialize {
	private int _equipmentId;
	private int _level;
	private int _stage;
	public EquipInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _equipmentId);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _stage);
	}

	public void Deserialize(System.IO.Stream stream) {
		_equipmentId = SerializeUtils.ReadInt(stream);
		_level = SerializeUtils.ReadInt(stream);
		_stage = SerializeUtils.ReadInt(stream);
	}

	public int EquipmentId {
		get { return _equipmentId; }
		set { _equipmentId = value; }
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}

	public int Stage {
		get { return _stage; }
		set { _stage = value; }
	}
}
