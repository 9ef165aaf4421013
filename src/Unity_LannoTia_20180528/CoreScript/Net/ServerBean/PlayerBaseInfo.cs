/*
 * Holds the local player's core account and currency state as one flat record with no nested beans
 * or lists. Serialize writes the fields in declaration order: WriteLong for the account and player
 * ids, WriteString for the name and WriteInt for the rest. Deserialize reads the same sequence.
 * Nothing on the wire marks field boundaries, so a new currency must go in at the same position in
 * both methods and in the peer's layout.
 */
using System.IO;

/// <summary> 玩家基础信息 </summary>
public class PlayerBaseInfo : IMessageSerialize {
	/// <summary>
	/// The account id and player id are separate longs with the server id between them. If their
	/// reads were swapped, nothing would fail; each id would silently land in the other's field.
	/// </summary>
	private long _accountId;
	private int _serverId;
	private long _playerId;
	private string _playerName;
	private int _playerLevel;
	private int _exp;
	private int _vipLevel;
	/// <summary>
	/// Every value from here down is a 32-bit int, so each can reach at most 2147483647.
	/// </summary>
	private int _charge; // 累计充值
	private int _gold;
	private int _soul;
	private int _health; // 体力
	private int _ichigoCurrency;
	private int _butterflyCount;
	private int _contribution; // 帮派贡献
	/// <summary>
	/// Rank points are the last field on the wire. A new field appended after it in both methods
	/// leaves the position of every earlier field unchanged.
	/// </summary>
	private int _rankPoint; // 排行积分(排行商店的货币)
	public PlayerBaseInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _accountId);
		SerializeUtils.WriteInt(stream, _serverId);
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _exp);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _charge);
		SerializeUtils.WriteInt(stream, _gold);
		SerializeUtils.WriteInt(stream, _soul);
		SerializeUtils.WriteInt(stream, _health);
		SerializeUtils.WriteInt(stream, _ichigoCurrency);
		SerializeUtils.WriteInt(stream, _butterflyCount);
		SerializeUtils.WriteInt(stream, _contribution);
		SerializeUtils.WriteInt(stream, _rankPoint);
	}

	public void Deserialize(System.IO.Stream stream) {
		_accountId = SerializeUtils.ReadLong(stream);
		_serverId = SerializeUtils.ReadInt(stream);
		_playerId = SerializeUtils.ReadLong(stream);
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_exp = SerializeUtils.ReadInt(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_charge = SerializeUtils.ReadInt(stream);
		_gold = SerializeUtils.ReadInt(stream);
		_soul = SerializeUtils.ReadInt(stream);
		_health = SerializeUtils.ReadInt(stream);
		_ichigoCurrency = SerializeUtils.ReadInt(stream);
		_butterflyCount = SerializeUtils.ReadInt(stream);
		_contribution = SerializeUtils.ReadInt(stream);
		_rankPoint = SerializeUtils.ReadInt(stream);
	}

	public long AccountId {
		get { return _accountId; }
		set { _accountId = value; }
	}

	public int ServerId {
		get { return _serverId; }
		set { _serverId = value; }
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public int Exp {
		get { return _exp; }
		set { _exp = value; }
	}

	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}

	public int Charge {
		get { return _charge; }
		set { _charge = value; }
	}

	public int Gold {
		get { return _gold; }
		set { _gold = value; }
	}

	public int Soul {
		get { return _soul; }
		set { _soul = value; }
	}

	public int Health {
		get { return _health; }
		set { _health = value; }
	}

	public int IchigoCurrency {
		get { return _ichigoCurrency; }
		set { _ichigoCurrency = value; }
	}

	public int ButterflyCount {
		get { return _butterflyCount; }
		set { _butterflyCount = value; }
	}

	public int Contribution {
		get { return _contribution; }
		set { _contribution = value; }
	}

	public int RankPoint {
		get { return _rankPoint; }
		set { _rankPoint = value; }
	}
}
