/*
 * Records one player's entry in a gang instance: the player id as a long, then the character's id,
 * stage level, growth level and hp, a separate hp value and a challenge count, all as ints.
 * Serialize and Deserialize process these seven fields in the same order. This matters most for
 * the two hp values, because swapping them would still parse but would load each into the other.
 */
using System.IO;

/// <summary> 帮派副本伤害 </summary>
public class GangInstanceDamageInfo : IMessageSerialize {
	private long _playerId;
	private int _characterId;
	private int _characterStageLevel;
	private int _characterGrowthLevel;
	/// <summary>
	/// Kept apart from _hp below; both are plain ints copied as received, and nothing here relates
	/// one to the other.
	/// </summary>
	private int _characterHp;
	private int _hp;
	private int _challengeNum;
	public GangInstanceDamageInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteLong(stream, _playerId);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterStageLevel);
		SerializeUtils.WriteInt(stream, _characterGrowthLevel);
		SerializeUtils.WriteInt(stream, _characterHp);
		SerializeUtils.WriteInt(stream, _hp);
		SerializeUtils.WriteInt(stream, _challengeNum);
	}

	public void Deserialize(System.IO.Stream stream) {
		_playerId = SerializeUtils.ReadLong(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_characterStageLevel = SerializeUtils.ReadInt(stream);
		_characterGrowthLevel = SerializeUtils.ReadInt(stream);
		_characterHp = SerializeUtils.ReadInt(stream);
		_hp = SerializeUtils.ReadInt(stream);
		_challengeNum = SerializeUtils.ReadInt(stream);
	}

	public long PlayerId {
		get { return _playerId; }
		set { _playerId = value; }
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int CharacterStageLevel {
		get { return _characterStageLevel; }
		set { _characterStageLevel = value; }
	}

	public int CharacterGrowthLevel {
		get { return _characterGrowthLevel; }
		set { _characterGrowthLevel = value; }
	}

	public int CharacterHp {
		get { return _characterHp; }
		set { _characterHp = value; }
	}

	public int Hp {
		get { return _hp; }
		set { _hp = value; }
	}

	public int ChallengeNum {
		get { return _challengeNum; }
		set { _challengeNum = value; }
	}
}
