/*
 * Carries one private chat line with both ends named: sender id and name, receiver id and name,
 * then an int type and the content string. Each id is a long followed by its name string, and the
 * order is identical in Serialize and Deserialize. Fields are read by position only, so swapping
 * the from and to pairs on one side would silently exchange sender and receiver.
 */
using System.IO;

public class ResSendPrivateChatMessage : Message {
	private long _fromPlayerId;
	private string _fromPlayerName;
	private long _toPlayerId;
	private string _toPlayerName;
	private int _type;
	private string _content;
	public ResSendPrivateChatMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _fromPlayerId);
		SerializeUtils.WriteString(stream, _fromPlayerName);
		SerializeUtils.WriteLong(stream, _toPlayerId);
		SerializeUtils.WriteString(stream, _toPlayerName);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteString(stream, _content);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_fromPlayerId = SerializeUtils.ReadLong(stream);
		_fromPlayerName = SerializeUtils.ReadString(stream);
		_toPlayerId = SerializeUtils.ReadLong(stream);
		_toPlayerName = SerializeUtils.ReadString(stream);
		_type = SerializeUtils.ReadInt(stream);
		_content = SerializeUtils.ReadString(stream);
	}

	public long FromPlayerId {
		get { return _fromPlayerId; }
		set { _fromPlayerId = value; }
	}

	public string FromPlayerName {
		get { return _fromPlayerName; }
		set { _fromPlayerName = value; }
	}

	public long ToPlayerId {
		get { return _toPlayerId; }
		set { _toPlayerId = value; }
	}

	public string ToPlayerName {
		get { return _toPlayerName; }
		set { _toPlayerName = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public string Content {
		get { return _content; }
		set { _content = value; }
	}

	public override int GetId() {
		return 104103;
	}
}
