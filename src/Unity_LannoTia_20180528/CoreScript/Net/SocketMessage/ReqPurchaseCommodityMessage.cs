/*
 * Carries one int commodity id as its full payload. The two stream methods write and read only
 * that int, and GetId fixes the type.
 */
using System.IO;

public class ReqPurchaseCommodityMessage : Message {
	private int _commodityId; // 用魂石购买的商品
	public ReqPurchaseCommodityMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _commodityId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_commodityId = SerializeUtils.ReadInt(stream);
	}

	public int CommodityId {
		get { return _commodityId; }
		set { _commodityId = value; }
	}

	public override int GetId() {
		return 281201;
	}
}
