/*
 * Carries a sweep count and a short-counted list of LevelRewardInfo under id 233102. The times int
 * is written first, then the list count and each reward bean.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 扫荡关卡的结果: 扫荡次数(0 为被拒绝)和每次的奖励 </summary>
public class ResCleanLevelMessage : Message {
	private int _times;
	private List<LevelRewardInfo> _rewards = new List<LevelRewardInfo>();
	public ResCleanLevelMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _times);
		// The reward count goes on the wire separately from Times, and nothing here checks that
		// the two agree. With Times at 0, the list can still be sent with zero entries.
		SerializeUtils.WriteShort(stream, (short)_rewards.Count);
		foreach (LevelRewardInfo i__rewards in _rewards) {
			SerializeUtils.WriteBean(stream, i__rewards);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_times = SerializeUtils.ReadInt(stream);
		int _rewards_length = SerializeUtils.ReadShort(stream);
		// Each reward bean is appended to the list in the order it was read.
		for (int i = 0; i < _rewards_length; i++) {
			_rewards.Add(SerializeUtils.ReadBean<LevelRewardInfo>(stream));
		}
	}

	public int Times {
		get { return _times; }
		set { _times = value; }
	}

	public List<LevelRewardInfo> GetRewards() {
		return _rewards;
	}
	public void SetRewards(List<LevelRewardInfo> rewards) {
		_rewards = rewards;
	}

	public override int GetId() {
		return 233102;
	}
}
