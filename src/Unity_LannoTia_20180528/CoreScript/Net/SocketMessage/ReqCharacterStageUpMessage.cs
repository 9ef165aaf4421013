/*
 * Sends the id of the character to raise as one int, written by Serialize and read back by
 * Deserialize.
 */
using System.IO;

/// <summary> 请求武将升阶 </summary>
public class ReqCharacterStageUpMessage : Message {
	private int _charId;
	public ReqCharacterStageUpMessage() {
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
		return 171101;
	}
}
