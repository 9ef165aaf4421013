/*
 * Describes another player's character as four ints: character id, stage level, growth level and a
 * fighting value. Serialize and Deserialize handle them in that order, the same four-int sequence
 * ArenaFightCharacterInfo uses. The two types are separate, so changing one does not change the
 * other.
 */
using System.IO;

/// <summary> 其他玩家角色信息 </summary>
public class CharacterSyncInfo : IMessageSerialize {
	private int _characterId;
	private int _stageLevel;
	private int _growthLevel;
	private int _fighting;
	public CharacterSyncInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _stageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
		SerializeUtils.WriteInt(stream, _fighting);
	}

	public void Deserialize(System.IO.Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_stageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
		_fighting = SerializeUtils.ReadInt(stream);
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
