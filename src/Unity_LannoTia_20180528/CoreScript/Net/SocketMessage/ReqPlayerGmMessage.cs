/*
 * Sends one command string as the entire payload. Serialize writes it, and Deserialize replaces
 * the field with the string read back.
 */
using System.IO;

public class ReqPlayerGmMessage : Message {
	private string _command;
	public ReqPlayerGmMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _command);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_command = SerializeUtils.ReadString(stream);
	}

	public string Command {
		get { return _command; }
		set { _command = value; }
	}

	public override int GetId() {
		return 101206;
	}
}
