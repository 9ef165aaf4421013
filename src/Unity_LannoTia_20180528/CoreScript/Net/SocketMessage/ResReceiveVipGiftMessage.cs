/*
 * Carries one int, the VIP level of the claimed gift, written and read as the only value, with a
 * constant message id.
 */
using System.IO;

public class ResReceiveVipGiftMessage : Message {
	private int _vipLv; // 礼包的VIP等级(已领取)
	public ResReceiveVipGiftMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _vipLv);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_vipLv = SerializeUtils.ReadInt(stream);
	}

	public int VipLv {
		get { return _vipLv; }
		set { _vipLv = value; }
	}

	public override int GetId() {
		return 257102;
	}
}
