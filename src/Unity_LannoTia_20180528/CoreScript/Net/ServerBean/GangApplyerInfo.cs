/*
 * Describes a player applying to join a gang: the id, name, level, VIP level, fight power, offline
 * time, character, stage level and growth level. Serialize writes a long, a string, three ints,
 * another long and three more ints, and Deserialize reads the same sequence. The two longs and the
 * string must stay at their positions, or every int after them shifts.
 */
using System.IO;

/// <summary> 帮派申请者 </summary>
public class GangApplyerInfo : IMessageSerialize {
	private long _playerId;
	private string _name;
	private int _level;
	private int _vipLevel;
	private int _fightPower;
	private long _offlineTime; // -1在线
	private int _character;
	private int _stageLevel;
	private int _growthLevel;
	public GangApplyerInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteString(stream, _name);
		SerializeUtils.WriteInt(stream, _level);
		SerializeUtils.WriteInt(stream, _vipLevel);
		SerializeUtils.WriteInt(stream, _fightPower);
		// Offline time is a long on the wire, unlike the ints around it, so it must be read back
		// with ReadLong; a mismatch in either direction would desynchronize the rest of the
		// record.
		SerializeUtils.WriteLong(stream, _offlineTime);
		SerializeUtils.WriteInt(stream, _character);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_name = SerializeUtils.ReadString(stream);
		_level = SerializeUtils.ReadInt(stream);
		_vipLevel = SerializeUtils.ReadInt(stream);
		_fightPower = SerializeUtils.ReadInt(stream);
		_offlineTime = SerializeUtils.ReadLong(stream);
		_character = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public string Name {
		get { return _name; }
		set { _name = value; }
	}

	public int Level {
		get { return _level; }
		set { _level = value; }
	}

	public int VipLevel {
		get { return _vipLevel; }
		set { _vipLevel = value; }
	}

	public int FightPower {
		get { return _fightPower; }
		set { _fightPower = value; }
	}

	public long OfflineTime {
		get { return _offlineTime; }
		set { _offlineTime = value; }
	}

	public int Character {
		get { return _character; }
		set { _character = value; }
	}

	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}
}
