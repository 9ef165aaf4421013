/*
 * Sends a single int character id as the entire payload. The stream methods write and read only
 * that int, and GetId gives the fixed type.
 */
using System.IO;

/// <summary> 用某个角色进入世界BOSS战斗 </summary>
public class ReqWorldBossEnterMessage : Message {
	private int _characterId;
	public ReqWorldBossEnterMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public override int GetId() {
		return 124202;
	}
}
