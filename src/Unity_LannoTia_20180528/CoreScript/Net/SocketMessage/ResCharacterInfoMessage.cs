/*
 * Carries a change-type int and the changed CharacterBaseInfo under id 171202. The int is written
 * first, then the bean.
 */
using System.IO;

/// <summary> 武将信息变化(解锁、升阶) </summary>
public class ResCharacterInfoMessage : Message {
	private int _changeType; // CharacterChangedType
	private CharacterBaseInfo _character;
	public ResCharacterInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _changeType);
		SerializeUtils.WriteBean(stream, _character);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_changeType = SerializeUtils.ReadInt(stream);
		// Overwrites the character with the bean that ReadBean returns. The change type read just
		// before it says which change this bean reflects.
		_character = SerializeUtils.ReadBean<CharacterBaseInfo>(stream);
	}

	public int ChangeType {
		get { return _changeType; }
		set { _changeType = value; }
	}

	public CharacterBaseInfo Character {
		get { return _character; }
		set { _character = value; }
	}

	public override int GetId() {
		return 171202;
	}
}
