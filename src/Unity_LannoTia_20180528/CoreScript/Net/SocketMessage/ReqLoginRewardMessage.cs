/*
 * Sends one int day value as the entire payload. Serialize and Deserialize each handle only that
 * int.
 */
using System.IO;

public class ReqLoginRewardMessage : Message {
	private int _day;
	public ReqLoginRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _day);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_day = SerializeUtils.ReadInt(stream);
	}

	public int Day {
		get { return _day; }
		set { _day = value; }
	}

	public override int GetId() {
		return 131201;
	}
}
