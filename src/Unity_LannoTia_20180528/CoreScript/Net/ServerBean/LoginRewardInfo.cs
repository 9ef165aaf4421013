/*
 * Carries one login-reward day and its received value as two integers, day first. The received
 * value is stored as an int, and this class gives no meaning to its values.
 */
using System.IO;

/// <summary> 登录奖励 </summary>
public class LoginRewardInfo : IMessageSerialize {
	private int _day;
	private int _received;
	public LoginRewardInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _day);
		SerializeUtils.WriteInt(stream, _received);
	}

	public void Deserialize(System.IO.Stream stream) {
		_day = SerializeUtils.ReadInt(stream);
		_received = SerializeUtils.ReadInt(stream);
	}

	public int Day {
		get { return _day; }
		set { _day = value; }
	}

	public int Received {
		get { return _received; }
		set { _received = value; }
	}
}
