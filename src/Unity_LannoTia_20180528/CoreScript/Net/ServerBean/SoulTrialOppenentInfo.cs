/*
 * Describes a soul trial opponent as a name string followed by five ints, serialized and read in
 * that order.
 */
using System.IO;

/// <summary> 魂之试炼对手 </summary>
public class SoulTrialOppenentInfo : IMessageSerialize {
	/// <summary>
	/// The only string field; it starts null until set or read.
	/// </summary>
	private string _playerName;
	private int _playerLevel;
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;
	private int _fighting;
	public SoulTrialOppenentInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _playerName);
		SerializeUtils.WriteInt(stream, _playerLevel);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		// Fighting is the last field written, so a new field added after it must also be read
		// after _fighting in Deserialize.
		SerializeUtils.WriteInt(stream, _fighting);
	}

	/// <summary>
	/// The name is read first, so the int reads that follow start only after ReadString has
	/// consumed the whole name.
	/// </summary>
	public void Deserialize(System.IO.Stream stream) {
		_playerName = SerializeUtils.ReadString(stream);
		_playerLevel = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
	}

	public string PlayerName {
		get { return _playerName; }
		set { _playerName = value; }
	}

	public int PlayerLevel {
		get { return _playerLevel; }
		set { _playerLevel = value; }
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int StageLevel {
		get { return _stageLevel; }
		set { _stageLevel = value; }
	}

	public int GrowthLevel {
		get { return _growthLevel; }
		set { _growthLevel = value; }
	}

	public int Fighting {
		get { return _fighting; }
		set { _fighting = value; }
	}
}
