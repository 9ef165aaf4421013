/*
 * Sends one completed id to the server as a single int, which Deserialize reads back from the same
 * position Serialize writes it.
 */
using System.IO;

public class ReqSaveFreshGuideMessage : Message {
	private int _completedId;
	public ReqSaveFreshGuideMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _completedId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_completedId = SerializeUtils.ReadInt(stream);
	}

	public int CompletedId {
		get { return _completedId; }
		set { _completedId = value; }
	}

	public override int GetId() {
		return 213202;
	}
}
