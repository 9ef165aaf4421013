/*
 * Carries the boss state and the time left as two ints, with the state first.
 */
using System.IO;

/// <summary> 世界BOSS活动状态：0 未开启，1 开战倒计时，2 已开战；距开战的秒数 </summary>
public class ResWorldBossStateMessage : Message {
	private int _state;
	private int _leftTime;
	public ResWorldBossStateMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _state);
		SerializeUtils.WriteInt(stream, _leftTime);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Order mirrors Serialize. The state code is stored as received, with no check that it
		// falls between 0 and 2.
		_state = SerializeUtils.ReadInt(stream);
		_leftTime = SerializeUtils.ReadInt(stream);
	}

	public int State {
		get { return _state; }
		set { _state = value; }
	}

	public int LeftTime {
		get { return _leftTime; }
		set { _leftTime = value; }
	}

	public override int GetId() {
		return 124102;
	}
}
