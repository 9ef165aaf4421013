/*
 * Reports a result as one int win flag, which is the whole payload. Serialize writes it and
 * Deserialize restores it.
 */
using System.IO;

/// <summary> 巅峰竞技场一场战斗的结果 </summary>
public class ReqTopArenaFinishMessage : Message {
	private int _isWin;
	public ReqTopArenaFinishMessage() {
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
		return 264104;
	}
}
