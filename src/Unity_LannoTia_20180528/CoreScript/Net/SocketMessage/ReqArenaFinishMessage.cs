/*
 * Sends the arena fight result as one int; the win flag is an int rather than a bool, and this
 * class gives its values no meaning.
 */
using System.IO;

/// <summary> 竞技场战斗结束 </summary>
public class ReqArenaFinishMessage : Message {
	private int _isWin;
	public ReqArenaFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _isWin);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_isWin = SerializeUtils.ReadInt(stream);
	}

	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}

	public override int GetId() {
		return 259103;
	}
}
