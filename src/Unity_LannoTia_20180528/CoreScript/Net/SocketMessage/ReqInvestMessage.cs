/*
 * Carries one int value as the whole payload: Serialize writes it, Deserialize reads it back into
 * the same field, and GetId returns the fixed type id.
 */
using System.IO;

public class ReqInvestMessage : Message {
	private int _value;
	public ReqInvestMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _value);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_value = SerializeUtils.ReadInt(stream);
	}

	public int Value {
		get { return _value; }
		set { _value = value; }
	}

	public override int GetId() {
		return 125202;
	}
}
