/*
 * Carries a sign-in reply of two ints, msg then type, written and read in that order. Neither
 * value is checked here, and the properties expose them unchanged.
 */
using System.IO;

public class ResSigninMessage : Message {
	private int _msg;
	private int _type;
	public ResSigninMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _msg);
		SerializeUtils.WriteInt(stream, _type);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_msg = SerializeUtils.ReadInt(stream);
		_type = SerializeUtils.ReadInt(stream);
	}

	public int Msg {
		get { return _msg; }
		set { _msg = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public override int GetId() {
		return 110102;
	}
}
