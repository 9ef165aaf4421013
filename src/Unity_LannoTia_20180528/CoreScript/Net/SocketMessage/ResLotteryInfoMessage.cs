/*
 * Wraps a single LotteryInfo bean, which is the message's whole stream form; the field starts
 * null.
 */
using System.IO;

public class ResLotteryInfoMessage : Message {
	private LotteryInfo _lotteryInfo;
	public ResLotteryInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _lotteryInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_lotteryInfo = SerializeUtils.ReadBean<LotteryInfo>(stream);
	}

	public LotteryInfo LotteryInfo {
		get { return _lotteryInfo; }
		set { _lotteryInfo = value; }
	}

	public override int GetId() {
		return 207101;
	}
}
