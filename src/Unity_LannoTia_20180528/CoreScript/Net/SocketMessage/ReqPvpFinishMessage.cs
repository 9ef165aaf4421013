/*
 * Reports a battle result as two ints: a system type, then an int win flag. Both stream methods
 * keep this order, and because both are ints, swapping them in only one method would go unnoticed.
 */
using System.IO;

/// <summary> 限时擂台、武道会、蝴蝶玩法的战斗结果 </summary>
public class ReqPvpFinishMessage : Message {
	private int _systemType;
	private int _isWin;
	public ReqPvpFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _systemType);
		SerializeUtils.WriteInt(stream, _isWin);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_systemType = SerializeUtils.ReadInt(stream);
		_isWin = SerializeUtils.ReadInt(stream);
	}

	public int SystemType {
		get { return _systemType; }
		set { _systemType = value; }
	}

	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}

	public override int GetId() {
		return 265103;
	}
}
