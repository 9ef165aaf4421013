/*
 * Sends the free privilege card state as one byte flag followed by two ints, the commodity id and
 * the remaining days, in that order.
 */
using System.IO;

public class ResFreePrivilegeCardMessage : Message {
	/// <summary>
	/// Written with WriteByte, unlike the int fields, so changing its type would shift every
	/// following field on the wire.
	/// </summary>
	private byte _isUsed; // 1:已领过免费特权卡
	private int _commodityId; // 特权卡的商品id
	private int _validity; // 特权卡剩余天数
	public ResFreePrivilegeCardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteByte(stream, _isUsed);
		SerializeUtils.WriteInt(stream, _commodityId);
		SerializeUtils.WriteInt(stream, _validity);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_isUsed = SerializeUtils.ReadByte(stream);
		_commodityId = SerializeUtils.ReadInt(stream);
		_validity = SerializeUtils.ReadInt(stream);
	}

	public byte IsUsed {
		get { return _isUsed; }
		set { _isUsed = value; }
	}

	public int CommodityId {
		get { return _commodityId; }
		set { _commodityId = value; }
	}

	public int Validity {
		get { return _validity; }
		set { _validity = value; }
	}

	public override int GetId() {
		return 256101;
	}
}
