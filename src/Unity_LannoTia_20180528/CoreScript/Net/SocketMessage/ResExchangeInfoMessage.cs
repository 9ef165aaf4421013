/*
 * Wraps one ExchangeInfo bean as its entire payload.
 */
using System.IO;

public class ResExchangeInfoMessage : Message {
	/// <summary>
	/// Not initialized here, so it stays null until the property is set or Deserialize reads a
	/// bean.
	/// </summary>
	private ExchangeInfo _exchangeInfo; // 今天已兑换和可兑换的次数
	public ResExchangeInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _exchangeInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_exchangeInfo = SerializeUtils.ReadBean<ExchangeInfo>(stream);
	}

	public ExchangeInfo ExchangeInfo {
		get { return _exchangeInfo; }
		set { _exchangeInfo = value; }
	}

	public override int GetId() {
		return 283101;
	}
}
