/*
 * Carries one mail id as a long. Serialize and Deserialize write and read just that value, and
 * GetId returns a constant id.
 */
using System.IO;

/// <summary> 邮件已读 </summary>
public class ResReadMailMessage : Message {
	private long _mailId;
	public ResReadMailMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _mailId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_mailId = SerializeUtils.ReadLong(stream);
	}

	public long MailId {
		get { return _mailId; }
		set { _mailId = value; }
	}

	public override int GetId() {
		return 226102;
	}
}
