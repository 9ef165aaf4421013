/*
 * Sends one free-text string as the whole payload. Serialize writes it, Deserialize restores it,
 * and GetId returns the fixed type id.
 */
using System.IO;

public class ReqPlayerSuggestToGMMessage : Message {
	private string _suggestMsg;
	public ReqPlayerSuggestToGMMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _suggestMsg);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_suggestMsg = SerializeUtils.ReadString(stream);
	}

	public string SuggestMsg {
		get { return _suggestMsg; }
		set { _suggestMsg = value; }
	}

	public override int GetId() {
		return 101204;
	}
}
