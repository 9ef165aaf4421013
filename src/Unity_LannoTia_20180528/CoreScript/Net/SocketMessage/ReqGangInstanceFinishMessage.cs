/*
 * Sends three ints in fixed order: instance id, character id and damage. Deserialize reads them
 * back in the same order.
 */
using System.IO;

/// <summary> 帮派活动(副本)的一次挑战结束：出战角色和对 BOSS 造成的伤害 </summary>
public class ReqGangInstanceFinishMessage : Message {
	private int _instanceId;
	private int _characterId;
	/// <summary>
	/// Damage is an int, so totals beyond the int range cannot be expressed here.
	/// </summary>
	private int _damage;
	public ReqGangInstanceFinishMessage() {
	}

	/// <summary>
	/// Keep this order in step with Deserialize, because the three ints carry no tags and are
	/// matched only by position.
	/// </summary>
	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _instanceId);
		SerializeUtils.WriteInt(stream, _characterId);
		SerializeUtils.WriteInt(stream, _damage);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_instanceId = SerializeUtils.ReadInt(stream);
		_characterId = SerializeUtils.ReadInt(stream);
		_damage = SerializeUtils.ReadInt(stream);
	}

	public int InstanceId {
		get { return _instanceId; }
		set { _instanceId = value; }
	}

	public int CharacterId {
		get { return _characterId; }
		set { _characterId = value; }
	}

	public int Damage {
		get { return _damage; }
		set { _damage = value; }
	}

	public override int GetId() {
		return 163102;
	}
}
