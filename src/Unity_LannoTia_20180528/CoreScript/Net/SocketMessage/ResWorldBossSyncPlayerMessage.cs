/*
 * Carries the other players in the boss fight as one length-prefixed list of sync beans.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 世界BOSS战斗中的其他玩家(每人的角色信息为他出战的角色) </summary>
public class ResWorldBossSyncPlayerMessage : Message {
	private List<PlayerSyncInfo> _playerSyncInfo = new List<PlayerSyncInfo>();
	public ResWorldBossSyncPlayerMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// The count is a short, so at most 32767 players fit in one message; an empty list sends a
		// zero count.
		SerializeUtils.WriteShort(stream, (short)_playerSyncInfo.Count);
		foreach (PlayerSyncInfo i__playerSyncInfo in _playerSyncInfo) {
			SerializeUtils.WriteBean(stream, i__playerSyncInfo);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Appends to the current list; a negative count reads nothing.
		int _playerSyncInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _playerSyncInfo_length; i++) {
			_playerSyncInfo.Add(SerializeUtils.ReadBean<PlayerSyncInfo>(stream));
		}
	}

	public List<PlayerSyncInfo> GetPlayerSyncInfo() {
		return _playerSyncInfo;
	}
	public void SetPlayerSyncInfo(List<PlayerSyncInfo> playerSyncInfo) {
		_playerSyncInfo = playerSyncInfo;
	}

	public override int GetId() {
		return 124104;
	}
}
