/*
 * Reports the end of a destiny run as four ints: character, difficulty, success and the sweep
 * flag, written and read in that order.
 */
using System.IO;

public class ReqDestinyFinishMessage : Message {
	private int _character;
	private int _difficulty; // 难度(1 为第一个)
	/// <summary>
	/// An int success value; even when the sweep flag is set, this class still sends whatever
	/// success holds.
	/// </summary>
	private int _isSuccess;
	private int _isMop; // 1: 扫荡, 不经战斗
	public ReqDestinyFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _character);
		SerializeUtils.WriteInt(stream, _difficulty);
		SerializeUtils.WriteInt(stream, _isSuccess);
		SerializeUtils.WriteInt(stream, _isMop);
	}

	/// <summary>
	/// These reads must follow the write order in Serialize.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		_character = SerializeUtils.ReadInt(stream);
		_difficulty = SerializeUtils.ReadInt(stream);
		_isSuccess = SerializeUtils.ReadInt(stream);
		_isMop = SerializeUtils.ReadInt(stream);
	}

	public int Character {
		get { return _character; }
		set { _character = value; }
	}

	public int Difficulty {
		get { return _difficulty; }
		set { _difficulty = value; }
	}

	public int IsSuccess {
		get { return _isSuccess; }
		set { _isSuccess = value; }
	}

	public int IsMop {
		get { return _isMop; }
		set { _isMop = value; }
	}

	public override int GetId() {
		return 311203;
	}
}
