/*
 * Asks for battle attributes for a battle system type and a level id, written as two ints in that
 * order and read back the same way.
 */
using System.IO;

/// <summary> 战斗开始: 请求双方角色的战斗属性 </summary>
public class ReqBattleAttributeMessage : Message {
	/// <summary>
	/// Holds a BattleSystemType value as a plain int; this class does not check it.
	/// </summary>
	private int _systemType; // BattleSystemType
	private int _levelId;
	public ReqBattleAttributeMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _systemType);
		SerializeUtils.WriteInt(stream, _levelId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_systemType = SerializeUtils.ReadInt(stream);
		_levelId = SerializeUtils.ReadInt(stream);
	}

	public int SystemType {
		get { return _systemType; }
		set { _systemType = value; }
	}

	public int LevelId {
		get { return _levelId; }
		set { _levelId = value; }
	}

	public override int GetId() {
		return 316201;
	}
}
