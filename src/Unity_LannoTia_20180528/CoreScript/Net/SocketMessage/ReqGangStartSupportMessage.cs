/*
 * Sends the chosen character id as one int; Serialize and Deserialize handle only that field and
 * do not check it.
 */
using System.IO;

/// <summary> 把一个角色设为帮派支援 </summary>
public class ReqGangStartSupportMessage : Message {
	private int _characterId;
	public ReqGangStartSupportMessage() {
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
		return 160117;
	}
}
