/*
 * Sends two length-prefixed lists, buffs first and rewards second. Deserialize must read them in
 * the same order Serialize writes them, or the reward count would be read from buff bytes.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 温泉：还在生效的温泉buff(剩余时间)，这次泡温泉得到的奖励 </summary>
public class ResSpringInfoMessage : Message {
	private List<SpringBuffInfo> _buffs = new List<SpringBuffInfo>();
	private List<MopReward> _rewards = new List<MopReward>();
	public ResSpringInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_buffs.Count);
		foreach (SpringBuffInfo i__buffs in _buffs) {
			SerializeUtils.WriteBean(stream, i__buffs);
		}
		SerializeUtils.WriteShort(stream, (short)_rewards.Count);
		foreach (MopReward i__rewards in _rewards) {
			SerializeUtils.WriteBean(stream, i__rewards);
		}
	}

	/// <summary>
	/// Appends to the existing lists rather than replacing them, so call it on a fresh instance.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		int _buffs_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _buffs_length; i++) {
			_buffs.Add(SerializeUtils.ReadBean<SpringBuffInfo>(stream));
		}
		int _rewards_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewards_length; i++) {
			_rewards.Add(SerializeUtils.ReadBean<MopReward>(stream));
		}
	}

	public List<SpringBuffInfo> GetBuffs() {
		return _buffs;
	}
	public void SetBuffs(List<SpringBuffInfo> buffs) {
		_buffs = buffs;
	}

	public List<MopReward> GetRewards() {
		return _rewards;
	}
	public void SetRewards(List<MopReward> rewards) {
		_rewards = rewards;
	}

	public override int GetId() {
		return 186201;
	}
}
