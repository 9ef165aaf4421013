/*
 * Sends a redeem code as its only field, using the string routines of SerializeUtils; the field
 * starts null until Code is set.
 */
using System.IO;

public class ReqExchangeCodeRewardMessage : Message {
	private string _code;
	public ReqExchangeCodeRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _code);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_code = SerializeUtils.ReadString(stream);
	}

	public string Code {
		get { return _code; }
		set { _code = value; }
	}

	public override int GetId() {
		return 126202;
	}
}
