/*
 * Carries the gang's support character beans as a short-counted list, followed by two ints for the
 * player's own support time and income. Both methods handle the list first, so the two ints can
 * only be read once every support bean has been consumed.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派成员设为支援的角色，自己支援的时长(秒)和收益 </summary>
public class ResGangSupportListMessage : Message {
	private List<GangSupportCharacterInfo> _supports = new List<GangSupportCharacterInfo>();
	private int _selfSupportTime;
	private int _selfIncome;
	public ResGangSupportListMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_supports.Count);
		foreach (GangSupportCharacterInfo i__supports in _supports) {
			SerializeUtils.WriteBean(stream, i__supports);
		}
		SerializeUtils.WriteInt(stream, _selfSupportTime);
		SerializeUtils.WriteInt(stream, _selfIncome);
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _supports_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _supports_length; i++) {
			_supports.Add(SerializeUtils.ReadBean<GangSupportCharacterInfo>(stream));
		}
		_selfSupportTime = SerializeUtils.ReadInt(stream);
		_selfIncome = SerializeUtils.ReadInt(stream);
	}

	/// <summary>
	/// Only a getter exists; the list created at construction is the one Deserialize fills and
	/// Serialize writes.
	/// </summary>
	public List<GangSupportCharacterInfo> GetSupports() {
		return _supports;
	}

	public int SelfSupportTime {
		get { return _selfSupportTime; }
		set { _selfSupportTime = value; }
	}

	public int SelfIncome {
		get { return _selfIncome; }
		set { _selfIncome = value; }
	}

	public override int GetId() {
		return 160212;
	}
}
