/*
 * Carries a result int followed by one nested player bean, which are read back in the same order.
 */
using System.IO;

public class ResViewPlayerInfoMessage : Message {
	private int _result;
	private PlayerSyncInfo _playerSyncInfo;
	public ResViewPlayerInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteBean(stream, _playerSyncInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		// The bean is read only after the result int, mirroring the write order.
		_playerSyncInfo = SerializeUtils.ReadBean<PlayerSyncInfo>(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public PlayerSyncInfo PlayerSyncInfo {
		get { return _playerSyncInfo; }
		set { _playerSyncInfo = value; }
	}

	public override int GetId() {
		return 223101;
	}
}
