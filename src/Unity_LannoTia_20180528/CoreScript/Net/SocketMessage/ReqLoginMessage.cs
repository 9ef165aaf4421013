/*
 * Login request holding a server id, name, password, game version, received-message count and
 * phone info. Serialize writes these six fields in declaration order, mixing ints and strings.
 * Deserialize must read the same sequence, or every later field is misparsed.
 */
using System.IO;

public class ReqLoginMessage : Message {
	private int _serverId;
	private string _name;
	private string _password;
	private int _gameVersion;
	private int _msgCount; // 已收到的消息数, -1为非快速重连
	private string _phoneInfo;
	public ReqLoginMessage() {
	}

	/// <summary>
	/// Strings sit between ints, so a reader cannot skip a field. A new field has to be inserted at
	/// the same position in both methods.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _serverId);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteString(stream, _password);
		SerializeUtils.WriteInt(stream, _gameVersion);
		SerializeUtils.WriteInt(stream, _msgCount);
		SerializeUtils.WriteString(stream, _phoneInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_serverId = SerializeUtils.ReadInt(stream);
		_name = SerializeUtils.ReadString(stream);
		_password = SerializeUtils.ReadString(stream);
		_gameVersion = SerializeUtils.ReadInt(stream);
		_msgCount = SerializeUtils.ReadInt(stream);
		_phoneInfo = SerializeUtils.ReadString(stream);
	}

	public int ServerId {
		get { return _serverId; }
		set { _serverId = value; }
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public string Password {
		get { return _password; }
		set { _password = value; }
	}

	public int GameVersion {
		get { return _gameVersion; }
		set { _gameVersion = value; }
	}

	public int MsgCount {
		get { return _msgCount; }
		set { _msgCount = value; }
	}

	public string PhoneInfo {
		get { return _phoneInfo; }
		set { _phoneInfo = value; }
	}

	public override int GetId() {
		return 100201;
	}
}
