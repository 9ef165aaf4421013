/*
 * Uses the same one-int layout as the stage-up request to carry the character id; only GetId tells
 * the two classes apart.
 */
using System.IO;

/// <summary> 请求用碎片解锁武将 </summary>
public class ReqCharacterUnlockMessage : Message {
	private int _charId;
	public ReqCharacterUnlockMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _charId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_charId = SerializeUtils.ReadInt(stream);
	}

	public int CharId {
		get { return _charId; }
		set { _charId = value; }
	}

	public override int GetId() {
		return 171102;
	}
}
