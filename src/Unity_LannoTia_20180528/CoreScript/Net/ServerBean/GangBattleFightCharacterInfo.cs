/*
 * Describes one character entered in a gang battle by id, stage level and growth level, sent as
 * three ints in that order. GangBattleFighterInfo streams a counted list of these, so changing the
 * field order here changes that message as well.
 */
using System.IO;

/// <summary> 帮派战出战角色 </summary>
public class GangBattleFightCharacterInfo : IMessageSerialize {
	private int _characterId;
	private int _characterStageLevel;
	private int _growthLevel;
	public GangBattleFightCharacterInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterStageLevel);
		SerializeUtils.WriteInt(stream, _growthLevel);
	}

	public void Deserialize(System.IO.Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_characterStageLevel = SerializeUtils.ReadInt(stream);
		_growthLevel = SerializeUtils.ReadInt(stream);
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
}
