/*
 * Carries an order id string, a commodity id and a purchase count, in that order on the stream.
 */
using System.IO;

public class ResPurchaseCommodityMessage : Message {
	/// <summary>
	/// Has no default, so it is null until assigned or read.
	/// </summary>
	private string _orderId; // 付款的订单号
	private int _commodityId; // 付款确认的商品
	private int _purchasedTimes; // 付款后已购买次数
	public ResPurchaseCommodityMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _orderId);
		SerializeUtils.WriteInt(stream, _commodityId);
		SerializeUtils.WriteInt(stream, _purchasedTimes);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The string is read first; the two ints after it only line up if Serialize also wrote the
		// string first.
		_orderId = SerializeUtils.ReadString(stream);
		_commodityId = SerializeUtils.ReadInt(stream);
		_purchasedTimes = SerializeUtils.ReadInt(stream);
	}

	public string OrderId {
		get { return _orderId; }
		set { _orderId = value; }
	}

	public int CommodityId {
		get { return _commodityId; }
		set { _commodityId = value; }
	}

	public int PurchasedTimes {
		get { return _purchasedTimes; }
		set { _purchasedTimes = value; }
	}

	public override int GetId() {
		return 281102;
	}
}
