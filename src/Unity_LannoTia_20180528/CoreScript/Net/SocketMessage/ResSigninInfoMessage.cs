/*
 * Carries sign-in data as one SigninInfo bean followed by an int timezone offset. The bean is
 * written first, so Deserialize reads the bean before the offset. Each property wraps one field.
 */
using System.IO;

public class ResSigninInfoMessage : Message {
	private SigninInfo _signInfo;
	private int _timezoneOffset;
	public ResSigninInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _signInfo);
		SerializeUtils.WriteInt(stream, _timezoneOffset);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_signInfo = SerializeUtils.ReadBean<SigninInfo>(stream);
		_timezoneOffset = SerializeUtils.ReadInt(stream);
	}

	public SigninInfo SignInfo {
		get { return _signInfo; }
		set { _signInfo = value; }
	}

	public int TimezoneOffset {
		get { return _timezoneOffset; }
		set { _timezoneOffset = value; }
	}

	public override int GetId() {
		return 110101;
	}
}
