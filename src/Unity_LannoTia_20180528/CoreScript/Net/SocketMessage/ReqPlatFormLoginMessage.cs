/*
 * Platform login request carrying a server id, user and channel strings, a token, a product code,
 * a game version, a received-message count, a channel label, two pf strings, a pay token, a long
 * time value and phone info. Serialize writes the thirteen fields in declaration order and
 * Deserialize reads them back in the same order, so together the two methods define the wire
 * layout.
 */
using System.IO;

public class ReqPlatFormLoginMessage : Message {
	private int _serverId;
	private string _userId;
	private string _channel;
	private string _token;
	private string _productCode;
	private int _gameVersion;
	private int _msgCount; // 已收到的消息数, -1为非快速重连
	private string _channelLable;
	private string _pf;
	private string _pfKey;
	private string _payToken;
	private long _time;
	private string _phoneInfo;
	public ReqPlatFormLoginMessage() {
	}

	/// <summary>
	/// The sequence is: one int, four strings, two ints, four strings, one long, one string.
	/// Inserting or swapping a field in one method without the other shifts every field after it.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _serverId);
		SerializeUtils.WriteString(stream, _userId);
		SerializeUtils.WriteString(stream, _channel);
		SerializeUtils.WriteString(stream, _token);
		SerializeUtils.WriteString(stream, _productCode);
		SerializeUtils.WriteInt(stream, _gameVersion);
		SerializeUtils.WriteInt(stream, _msgCount);
		SerializeUtils.WriteString(stream, _channelLable);
		SerializeUtils.WriteString(stream, _pf);
		SerializeUtils.WriteString(stream, _pfKey);
		SerializeUtils.WriteString(stream, _payToken);
		// Time is the only long field, so it must use the long helpers on both sides. Writing or
		// reading it as an int would misalign the trailing phone info string.
		SerializeUtils.WriteLong(stream, _time);
		SerializeUtils.WriteString(stream, _phoneInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_serverId = SerializeUtils.ReadInt(stream);
		_userId = SerializeUtils.ReadString(stream);
		_channel = SerializeUtils.ReadString(stream);
		_token = SerializeUtils.ReadString(stream);
		_productCode = SerializeUtils.ReadString(stream);
		_gameVersion = SerializeUtils.ReadInt(stream);
		_msgCount = SerializeUtils.ReadInt(stream);
		_channelLable = SerializeUtils.ReadString(stream);
		_pf = SerializeUtils.ReadString(stream);
		_pfKey = SerializeUtils.ReadString(stream);
		_payToken = SerializeUtils.ReadString(stream);
		_time = SerializeUtils.ReadLong(stream);
		_phoneInfo = SerializeUtils.ReadString(stream);
	}

	public int ServerId {
		get { return _serverId; }
		set { _serverId = value; }
	}

	public string UserId {
		get { return _userId; }
		set { _userId = value; }
	}

	public string Channel {
		get { return _channel; }
		set { _channel = value; }
	}

	public string Token {
		get { return _token; }
		set { _token = value; }
	}

	public string ProductCode {
		get { return _productCode; }
		set { _productCode = value; }
	}

	public int GameVersion {
		get { return _gameVersion; }
		set { _gameVersion = value; }
	}

	public int MsgCount {
		get { return _msgCount; }
		set { _msgCount = value; }
	}

	public string ChannelLable {
		get { return _channelLable; }
		set { _channelLable = value; }
	}

	public string Pf {
		get { return _pf; }
		set { _pf = value; }
	}

	public string PfKey {
		get { return _pfKey; }
		set { _pfKey = value; }
	}

	public string PayToken {
		get { return _payToken; }
		set { _payToken = value; }
	}

	public long Time {
		get { return _time; }
		set { _time = value; }
	}

	public string PhoneInfo {
		get { return _phoneInfo; }
		set { _phoneInfo = value; }
	}

	public override int GetId() {
		return 100203;
	}
}
