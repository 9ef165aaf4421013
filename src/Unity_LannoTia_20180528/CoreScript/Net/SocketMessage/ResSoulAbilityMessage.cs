/*
 * Carries one character's soul ability change: a char id int, a change type int and a
 * SoulAbilityInfo bean, in that wire order. The change type is kept as a plain int rather than an
 * enum, so no cast or check happens on read.
 */
using System.IO;

/// <summary> 武将的魂能激活或升级 </summary>
public class ResSoulAbilityMessage : Message {
	private int _charId;
	private int _changeType; // SoulAbilityChange
	private SoulAbilityInfo _info;
	public ResSoulAbilityMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _charId);
		SerializeUtils.WriteInt(stream, _changeType);
		SerializeUtils.WriteBean(stream, _info);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_charId = SerializeUtils.ReadInt(stream);
		_changeType = SerializeUtils.ReadInt(stream);
		_info = SerializeUtils.ReadBean<SoulAbilityInfo>(stream);
	}

	public int CharId {
		get { return _charId; }
		set { _charId = value; }
	}

	public int ChangeType {
		get { return _changeType; }
		set { _changeType = value; }
	}

	public SoulAbilityInfo Info {
		get { return _info; }
		set { _info = value; }
	}

	public override int GetId() {
		return 172201;
	}
}
