/*
 * Carries a list of announcement strings, sent as a short count and then each string through
 * WriteString.
 */
using System.Collections.Generic;
using System.IO;

public class ResServerAnnouncementsMessage : Message {
	private List<string> _contents = new List<string>();
	public ResServerAnnouncementsMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_contents.Count);
		foreach (string i__contents in _contents) {
			SerializeUtils.WriteString(stream, i__contents);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Strings are appended in stream order, so the list keeps the sender's order. A count of
		// zero reads nothing further.
		int _contents_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _contents_length; i++) {
			_contents.Add(SerializeUtils.ReadString(stream));
		}
	}

	public List<string> GetContents() {
		return _contents;
	}
	public void SetContents(List<string> contents) {
		_contents = contents;
	}

	public override int GetId() {
		return 104105;
	}
}
