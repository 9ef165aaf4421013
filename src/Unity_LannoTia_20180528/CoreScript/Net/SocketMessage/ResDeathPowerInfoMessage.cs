/*
 * Carries five ints under id 178201: the current tier, the available stars, the upgrade type, the
 * stars spent and the tier before upgrading. Serialize and Deserialize handle them in exactly that
 * order. When the upgrade type is 1 or 2, comparing PreDeathPowerId with DeathPowerId shows the
 * tier change, and CostStar gives what it cost. For example, a pre tier of 3, a new tier of 5 and
 * a cost of 40 describe a jump of two tiers for 40 stars.
 */
using System.IO;

/// <summary> 杀戮之力：当前阶(杀戮之力表 id，0 为未升阶)，可用的星，本次升阶的方式和消耗的星 </summary>
public class ResDeathPowerInfoMessage : Message {
	private int _deathPowerId;
	private int _star;
	private int _upgradeType; // 0: 信息，1: 升阶，2: 快速升阶
	private int _costStar;
	private int _preDeathPowerId; // 升阶前的阶
	public ResDeathPowerInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		// Wire order: tier, stars, upgrade type, cost, then the previous tier. Inserting a field
		// anywhere shifts every field after it.
		SerializeUtils.WriteInt(stream, _deathPowerId);
		SerializeUtils.WriteInt(stream, _star);
		SerializeUtils.WriteInt(stream, _upgradeType);
		SerializeUtils.WriteInt(stream, _costStar);
		SerializeUtils.WriteInt(stream, _preDeathPowerId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		// Reads mirror the writes one for one. All five fields are plain ints with no count
		// prefixes.
		_deathPowerId = SerializeUtils.ReadInt(stream);
		_star = SerializeUtils.ReadInt(stream);
		_upgradeType = SerializeUtils.ReadInt(stream);
		_costStar = SerializeUtils.ReadInt(stream);
		_preDeathPowerId = SerializeUtils.ReadInt(stream);
	}

	public int DeathPowerId {
		get { return _deathPowerId; }
		set { _deathPowerId = value; }
	}

	public int Star {
		get { return _star; }
		set { _star = value; }
	}

	public int UpgradeType {
		get { return _upgradeType; }
		set { _upgradeType = value; }
	}

	public int CostStar {
		get { return _costStar; }
		set { _costStar = value; }
	}

	public int PreDeathPowerId {
		get { return _preDeathPowerId; }
		set { _preDeathPowerId = value; }
	}

	public override int GetId() {
		return 178201;
	}
}
