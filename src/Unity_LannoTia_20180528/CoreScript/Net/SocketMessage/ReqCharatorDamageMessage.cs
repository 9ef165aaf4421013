/*
 * Reports one character's battle result as seven ints: the id, the damage dealt to the boss, the
 * remaining HP, then attack, defense, sta and crit. Serialize and Deserialize walk the fields in
 * the same order. A new field must be added to both at the same position, or every later value
 * lands in the wrong field.
 */
using System.IO;

public class ReqCharatorDamageMessage : Message {
	private int _charatorId;
	/// <summary>
	/// The damage total is an int, so it is limited to the int range.
	/// </summary>
	private int _bossHurt;
	private int _hpLeft;
	private int _atk;
	private int _def;
	private int _sta;
	private int _crit;
	public ReqCharatorDamageMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _charatorId);
		SerializeUtils.WriteInt(stream, _bossHurt);
		SerializeUtils.WriteInt(stream, _hpLeft);
		SerializeUtils.WriteInt(stream, _atk);
		SerializeUtils.WriteInt(stream, _def);
		SerializeUtils.WriteInt(stream, _sta);
		SerializeUtils.WriteInt(stream, _crit);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_charatorId = SerializeUtils.ReadInt(stream);
		_bossHurt = SerializeUtils.ReadInt(stream);
		_hpLeft = SerializeUtils.ReadInt(stream);
		_atk = SerializeUtils.ReadInt(stream);
		_def = SerializeUtils.ReadInt(stream);
		_sta = SerializeUtils.ReadInt(stream);
		_crit = SerializeUtils.ReadInt(stream);
	}

	public int CharatorId {
		get { return _charatorId; }
		set { _charatorId = value; }
	}

	public int BossHurt {
		get { return _bossHurt; }
		set { _bossHurt = value; }
	}

	public int HpLeft {
		get { return _hpLeft; }
		set { _hpLeft = value; }
	}

	public int Atk {
		get { return _atk; }
		set { _atk = value; }
	}

	public int Def {
		get { return _def; }
		set { _def = value; }
	}

	public int Sta {
		get { return _sta; }
		set { _sta = value; }
	}

	public int Crit {
		get { return _crit; }
		set { _crit = value; }
	}

	public override int GetId() {
		return 124201;
	}
}
