/*
 * Carries two ints, Result then Day, written and read in that order.
 */
using System.IO;

/// <summary> 领取登录奖励的结果: 0成功 </summary>
public class ResLoginRewardMessage : Message {
	private int _result;
	private int _day;
	public ResLoginRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _day);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Result must be read before Day to match Serialize; swapping them would silently exchange
		// the two values.
		_result = SerializeUtils.ReadInt(stream);
		_day = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int Day {
		get { return _day; }
		set { _day = value; }
	}

	public override int GetId() {
		return 131102;
	}
}
