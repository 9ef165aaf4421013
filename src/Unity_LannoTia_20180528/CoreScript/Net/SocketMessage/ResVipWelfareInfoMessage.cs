/*
 * Two int flags, written and read in the same fixed order.
 */
using System.IO;

public class ResVipWelfareInfoMessage : Message {
	private int _isGot; // 今天是否已领取VIP福利, 1已领取
	private int _isNewGot; // 这次是否刚领取(领取的回复), 1是
	public ResVipWelfareInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _isGot);
		SerializeUtils.WriteInt(stream, _isNewGot);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// IsGot comes first on the wire and IsNewGot second; swapping them on one side swaps the
		// flags.
		_isGot = SerializeUtils.ReadInt(stream);
		_isNewGot = SerializeUtils.ReadInt(stream);
	}

	public int IsGot {
		get { return _isGot; }
		set { _isGot = value; }
	}

	public int IsNewGot {
		get { return _isNewGot; }
		set { _isNewGot = value; }
	}

	public override int GetId() {
		return 282102;
	}
}
