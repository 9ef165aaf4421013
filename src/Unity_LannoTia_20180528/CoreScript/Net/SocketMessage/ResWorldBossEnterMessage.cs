/*
 * Reply to entering the world boss fight, made of four ints in a fixed order: result, character
 * id, max HP and HP left.
 */
using System.IO;

/// <summary> 进入世界BOSS战斗的结果：0 成功，1 活动未开启，2 等级不足；成功时带上 BOSS 的血量上限和剩余血量 </summary>
public class ResWorldBossEnterMessage : Message {
	private int _result;
	private int _characterId;
	private int _bossHp;
	private int _hpLeft;
	public ResWorldBossEnterMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// All four ints are written whatever _result holds, so on a failed entry the HP fields are
		// still present and carry whatever was set.
		SerializeUtils.WriteInt(stream, _result);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _bossHp);
		SerializeUtils.WriteInt(stream, _hpLeft);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_result = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_bossHp = SerializeUtils.ReadInt(stream);
		_hpLeft = SerializeUtils.ReadInt(stream);
	}

	public int Result {
		get { return _result; }
		set { _result = value; }
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int BossHp {
		get { return _bossHp; }
		set { _bossHp = value; }
	}

	public int HpLeft {
		get { return _hpLeft; }
		set { _hpLeft = value; }
	}

	public override int GetId() {
		return 124103;
	}
}
