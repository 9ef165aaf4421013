/*
 * Gives one character's HP in the soul trial, serialized as the character id and then the HP, both
 * ints.
 */
using System.IO;

/// <summary> 魂之试炼角色血量 </summary>
public class SoulTrialHp : IMessageSerialize {
	private int _characterId;
	private int _characterHp; // 万分比
	public SoulTrialHp() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _characterHp);
	}

	public void Deserialize(System.IO.Stream stream) {
		_characterId = SerializeUtils.ReadInt(stream);
		_characterHp = SerializeUtils.ReadInt(stream);
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	/// <summary>
	/// HP is in ten-thousandths, so a value of 5000 stands for 50%.
	/// </summary>
	public int CharacterHp {
		get { return _characterHp; }
		set { _characterHp = value; }
	}
}
