/*
 * Carries sign-in state as the todaySigned and monthSignedNum ints followed by a system time long,
 * in a fixed order shared by both methods.
 */
using System.IO;

/// <summary> 签到 </summary>
public class SigninInfo : IMessageSerialize {
	private int _todaySigned;
	private int _monthSignedNum;
	private long _systemTime;
	public SigninInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _todaySigned);
		SerializeUtils.WriteInt(stream, _monthSignedNum);
		// The time is the only long and comes last. It must be read with ReadLong to consume the
		// same bytes.
		SerializeUtils.WriteLong(stream, _systemTime);
	}

	public void Deserialize(System.IO.Stream stream) {
		_todaySigned = SerializeUtils.ReadInt(stream);
		_monthSignedNum = SerializeUtils.ReadInt(stream);
		_systemTime = SerializeUtils.ReadLong(stream);
	}

	public int TodaySigned {
		get { return _todaySigned; }
		set { _todaySigned = value; }
	}

	public int MonthSignedNum {
		get { return _monthSignedNum; }
		set { _monthSignedNum = value; }
	}

	public long SystemTime {
		get { return _systemTime; }
		set { _systemTime = value; }
	}
}
