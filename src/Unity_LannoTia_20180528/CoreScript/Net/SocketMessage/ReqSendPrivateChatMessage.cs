/*
 * Carries a private chat as a target player name, content text and an int type. Serialize writes
 * the two strings and then the int, and Deserialize reads the same sequence.
 */
using System.IO;

public class ReqSendPrivateChatMessage : Message {
	private string _toPlayerName;
	private string _content;
	private int _type;
	public ReqSendPrivateChatMessage() {
	}

	/// <summary>
	/// Name comes before content. Both are strings, so swapping them in one method would not fail
	/// when read, but would put each text in the other's field.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _toPlayerName);
		SerializeUtils.WriteString(stream, _content);
		SerializeUtils.WriteInt(stream, _type);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_toPlayerName = SerializeUtils.ReadString(stream);
		_content = SerializeUtils.ReadString(stream);
		_type = SerializeUtils.ReadInt(stream);
	}

	public string ToPlayerName {
		get { return _toPlayerName; }
		set { _toPlayerName = value; }
	}

	public string Content {
		get { return _content; }
		set { _content = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public override int GetId() {
		return 104203;
	}
}
