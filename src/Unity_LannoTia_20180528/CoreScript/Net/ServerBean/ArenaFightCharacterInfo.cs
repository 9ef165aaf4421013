/*
 * Describes one character in an arena lineup as four ints: character id, stage level, growth level
 * and a fighting value. It is nested in the lists of ArenaDefendInfo and ArenaOpponentInfo, so its
 * Serialize and Deserialize order is part of the layout of both of those messages.
 */
using System.IO;

/// <summary> 竞技场出战角色 </summary>
public class ArenaFightCharacterInfo : IMessageSerialize {
	private int _characterId;
	private int _characterStageLevel;
	private int _growthLevel;
	private int _fighting;
	public ArenaFightCharacterInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterStageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _fighting);
	}

	public void Deserialize(System.IO.Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_characterStageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int CharacterStageLevel {
		get { return _characterStageLevel; }
		set { _characterStageLevel = value; }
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
