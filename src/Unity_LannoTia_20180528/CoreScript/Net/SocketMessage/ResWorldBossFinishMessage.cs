/*
 * Carries the kill result: an int damage value followed by a length-prefixed list of reward items.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 世界BOSS被击杀：本人造成的伤害和奖励 </summary>
public class ResWorldBossFinishMessage : Message {
	private int _damage;
	private List<ItemInfo> _reward = new List<ItemInfo>();
	public ResWorldBossFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _damage);
		// An empty reward list is written as a zero count, and Deserialize then reads no items.
		SerializeUtils.WriteShort(stream, (short)_reward.Count);
		foreach (ItemInfo i__reward in _reward) {
			SerializeUtils.WriteBean(stream, i__reward);
		}
	}

	/// <summary>
	/// Damage must be read before the reward count, as in Serialize. Items are appended to _reward,
	/// so use a fresh instance.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		_damage = SerializeUtils.ReadInt(stream);
		int _reward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _reward_length; i++) {
			_reward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int Damage {
		get { return _damage; }
		set { _damage = value; }
	}

	public List<ItemInfo> GetReward() {
		return _reward;
	}
	public void SetReward(List<ItemInfo> reward) {
		_reward = reward;
	}

	public override int GetId() {
		return 124105;
	}
}
