/*
 * Sends the player's chosen answer as one int; Serialize and Deserialize mirror each other over
 * that single field.
 */
using System.IO;

public class ReqAnswerMessage : Message {
	private int _selected;
	public ReqAnswerMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _selected);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_selected = SerializeUtils.ReadInt(stream);
	}

	public int Selected {
		get { return _selected; }
		set { _selected = value; }
	}

	public override int GetId() {
		return 119201;
	}
}
