/*
 * Carries a single string, Context, serialized on its own; it is null until set or read from a
 * stream.
 */
using System.IO;

public class ResGmSuggestToPlayerMessage : Message {
	private string _context;
	public ResGmSuggestToPlayerMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _context);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_context = SerializeUtils.ReadString(stream);
	}

	public string Context {
		get { return _context; }
		set { _context = value; }
	}

	public override int GetId() {
		return 101103;
	}
}
