/*
 * Carries a content string, an int type and a list of format parameter strings. Serialize writes
 * the string, the int, a short count and then each parameter. Deserialize rebuilds them in that
 * order.
 */
using System.Collections.Generic;
using System.IO;

public class ReqSendWorldMessage : Message {
	private string _content;
	private int _type;
	private List<string> _formatParams = new List<string>();
	public ReqSendWorldMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _content);
		SerializeUtils.WriteInt(stream, _type);
		// The short count limits the list to 32767 entries. With params {"a", "b"} the payload is
		// content, type, short 2, then the two strings.
		SerializeUtils.WriteShort(stream, (short)_formatParams.Count);
		foreach (string i__formatParams in _formatParams) {
			SerializeUtils.WriteString(stream, i__formatParams);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_content = SerializeUtils.ReadString(stream);
		_type = SerializeUtils.ReadInt(stream);
		// Parameters are appended, so a reused instance keeps its earlier entries ahead of the new
		// ones.
		int _formatParams_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _formatParams_length; i++) {
			_formatParams.Add(SerializeUtils.ReadString(stream));
		}
	}

	public string Content {
		get { return _content; }
		set { _content = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public List<string> GetFormatParams() {
		return _formatParams;
	}
	public void SetFormatParams(List<string> formatParams) {
		_formatParams = formatParams;
	}

	public override int GetId() {
		return 104201;
	}
}
