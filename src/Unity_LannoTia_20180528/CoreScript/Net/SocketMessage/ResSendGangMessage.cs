/*
 * Carries one guild chat line: the sender id as a long, the sender name as a string, an int type
 * and the text content, in that wire order. Serialize and Deserialize must keep the same sequence,
 * because the strings and numbers are read by position with no field tags. The properties expose
 * each value unchanged.
 */
using System.IO;

public class ResSendGangMessage : Message {
	private long _playerId;
	private string _playerName;
	private int _type;
	private string _content;
	public ResSendGangMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteString(stream, _content);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_type = SerializeUtils.ReadInt(stream);
		_content = SerializeUtils.ReadString(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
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
		return 104102;
	}
}
