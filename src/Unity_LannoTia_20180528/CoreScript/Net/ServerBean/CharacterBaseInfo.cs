/*
 * Holds a player's character: id, stage level, growth level and equipped items. Serialize writes
 * the three ints, then a 16-bit count with one EquipInfo bean per entry; Deserialize reads them
 * back in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 玩家武将信息 </summary>
public class CharacterBaseInfo : IMessageSerialize {
	private int _charId;
	private int _stageLevel; // 阶级
	private int _growthLevel; // 成长等级
	private List<EquipInfo> _equips = new List<EquipInfo>();
	public CharacterBaseInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _charId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteShort(stream, (short)_equips.Count);
		foreach (EquipInfo i__equips in _equips) {
			SerializeUtils.WriteBean(stream, i__equips);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_charId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		int _equips_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _equips_length; i++) {
			_equips.Add(SerializeUtils.ReadBean<EquipInfo>(stream));
		}
	}

	public int CharId {
		get { return _charId; }
		set { _charId = value; }
	}

	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}

	/// <summary>
	/// This list has no setter, so callers add or remove equipment through the reference returned
	/// here, and Deserialize appends to that same list.
	/// </summary>
	public List<EquipInfo> GetEquips() {
		return _equips;
	}
}
