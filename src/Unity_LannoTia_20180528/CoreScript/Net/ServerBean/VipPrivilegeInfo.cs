/*
 * Carries one VIP privilege entry as three ints and copies them to and from a stream with
 * SerializeUtils.
 */
using System.IO;

/// <summary> VIP 等级的一项特权: 从这个 VIP 等级起特权的值(0 为不开启) </summary>
public class VipPrivilegeInfo : IMessageSerialize {
	private int _vipLv;
	private int _privilegeId; // PrivilegeID
	private int _value;
	public VipPrivilegeInfo() {
	}

	/// <summary>
	/// The write order is VIP level, privilege id, value, and Deserialize must read in the same
	/// order to get each field back.
	/// </summary>
	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _vipLv);
		SerializeUtils.WriteInt(stream, _privilegeId);
		SerializeUtils.WriteInt(stream, _value);
	}

	public void Deserialize(System.IO.Stream stream) {
		_vipLv = SerializeUtils.ReadInt(stream);
		_privilegeId = SerializeUtils.ReadInt(stream);
		_value = SerializeUtils.ReadInt(stream);
	}

	public int VipLv {
		get { return _vipLv; }
		set { _vipLv = value; }
	}

	public int PrivilegeId {
		get { return _privilegeId; }
		set { _privilegeId = value; }
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}
}
