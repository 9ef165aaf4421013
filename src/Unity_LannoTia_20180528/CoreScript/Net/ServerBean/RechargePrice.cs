/*
 * Holds a recharge price type and amount, written and read as two ints in that order.
 */
using System.IO;

/// <summary> 充值价格 </summary>
public class RechargePrice : IMessageSerialize {
	private int _priceType; // 1魂石
	private int _price;
	public RechargePrice() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _priceType);
		SerializeUtils.WriteInt(stream, _price);
	}

	/// <summary>
	/// Must read in the order Serialize writes: type first, then amount.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_priceType = SerializeUtils.ReadInt(stream);
		_price = SerializeUtils.ReadInt(stream);
	}

	public int PriceType {
		get { return _priceType; }
		set { _priceType = value; }
	}

	public int Price {
		get { return _price; }
		set { _price = value; }
	}
}
