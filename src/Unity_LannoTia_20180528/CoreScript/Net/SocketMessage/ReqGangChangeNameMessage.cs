/*
 * Sends the new gang name as its only field; the string is null until Name is set and goes to
 * WriteString unchanged.
 */
using System.IO;

public class ReqGangChangeNameMessage : Message {
	private string _name;
	public ReqGangChangeNameMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _name);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_name = SerializeUtils.ReadString(stream);
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public override int GetId() {
		return 160108;
	}
}
