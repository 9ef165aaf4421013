/*
 * Holds the outcome of a login as seven fixed fields: three ints, a long account id, a name
 * string, a long creation time and a second name string. Serialize and Deserialize walk them in
 * that exact order, so adding or moving a field means changing both methods together.
 */
using System.IO;

public class ResLoginResultMessage : Message {
	private int _isSuccess; // 登录结果
	private int _havePlayer; // 是否已有角色 0没有 1有
	private int _type; // 1快速重连
	private long _accountId;
	/// <summary>
	/// Has no default, so it stays null until set or read.
	/// </summary>
	private string _accountName;
	private long _createTime;
	private string _gangLeaderAccountName;
	public ResLoginResultMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _isSuccess);
		SerializeUtils.WriteInt(stream, _havePlayer);
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteLong(stream, _accountId);
		SerializeUtils.WriteString(stream, _accountName);
		SerializeUtils.WriteLong(stream, _createTime);
		SerializeUtils.WriteString(stream, _gangLeaderAccountName);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// The three ints come first; reading them in another order would shift every later field.
		_isSuccess = SerializeUtils.ReadInt(stream);
		_havePlayer = SerializeUtils.ReadInt(stream);
		_type = SerializeUtils.ReadInt(stream);
		_accountId = SerializeUtils.ReadLong(stream);
		_accountName = SerializeUtils.ReadString(stream);
		_createTime = SerializeUtils.ReadLong(stream);
		_gangLeaderAccountName = SerializeUtils.ReadString(stream);
	}

	public int IsSuccess {
		get { return _isSuccess; }
		set { _isSuccess = value; }
	}

	public int HavePlayer {
		get { return _havePlayer; }
		set { _havePlayer = value; }
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public long AccountId {
		get { return _accountId; }
		set { _accountId = value; }
	}

	public string AccountName {
		get { return _accountName; }
		set { _accountName = value; }
	}

	public long CreateTime {
		get { return _createTime; }
		set { _createTime = value; }
	}

	public string GangLeaderAccountName {
		get { return _gangLeaderAccountName; }
		set { _gangLeaderAccountName = value; }
	}

	public override int GetId() {
		return 100101;
	}
}
