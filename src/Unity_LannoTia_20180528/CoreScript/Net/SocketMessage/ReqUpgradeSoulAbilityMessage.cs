/*
 * Sends a character id and a soul ability id as two ints, character first. Serialize and
 * Deserialize share this order, and since both are ints, swapping them in one method would go
 * unnoticed.
 */
using System.IO;

/// <summary> 请求升级武将的一个魂能 </summary>
public class ReqUpgradeSoulAbilityMessage : Message {
	private int _charId;
	private int _soulAbilityId;
	public ReqUpgradeSoulAbilityMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _charId);
		SerializeUtils.WriteInt(stream, _soulAbilityId);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_charId = SerializeUtils.ReadInt(stream);
		_soulAbilityId = SerializeUtils.ReadInt(stream);
	}

	public int CharId {
		get { return _charId; }
		set { _charId = value; }
	}

	public int SoulAbilityId {
		get { return _soulAbilityId; }
		set { _soulAbilityId = value; }
	}

	public override int GetId() {
		return 172101;
	}
}
