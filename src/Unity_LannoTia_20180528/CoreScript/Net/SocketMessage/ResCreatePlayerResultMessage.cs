/*
 * Carries a single error id int under id 100103.
 */
using System.IO;

public class ResCreatePlayerResultMessage : Message {
	private int _errId;
	public ResCreatePlayerResultMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _errId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Reads one int and nothing else, so the stream position moves by exactly one int.
		_errId = SerializeUtils.ReadInt(stream);
	}

	public int ErrId {
		get { return _errId; }
		set { _errId = value; }
	}

	public override int GetId() {
		return 100103;
	}
}
