/*
 * Wraps one PlayerSyncInfo bean for a ranked player, written and read with the WriteBean/ReadBean
 * helpers. The property lets callers get or replace it, and GetId returns a fixed id.
 */
using System.IO;

public class ResRankPlayerInfoMessage : Message {
	private PlayerSyncInfo _playerSyncInfo;
	public ResRankPlayerInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _playerSyncInfo);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_playerSyncInfo = SerializeUtils.ReadBean<PlayerSyncInfo>(stream);
	}

	public PlayerSyncInfo PlayerSyncInfo {
		get { return _playerSyncInfo; }
		set { _playerSyncInfo = value; }
	}

	public override int GetId() {
		return 111108;
	}
}
