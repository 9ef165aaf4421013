using System.IO;
using System.Collections.Generic;

/// <summary>
/// Holds advance-trial state under id 312101: the remaining and bought fight counts, then three
/// short-counted lists of passed trial ids, per-boss rank entries and rewards. Serialize and
/// Deserialize walk the fields in the same order, two ints and then the three lists, and each list
/// is prefixed by its own count. The lists start empty and are filled only by Deserialize or by
/// callers working through the getters.
/// </summary>
public class ResAdvanceTrialInfoMessage : Message {
	private int _leftFightTimes;
	private int _boughtTimes; // 今天已购买的次数
	private List<int> _passedIds = new List<int>(); // 胜过的试炼 id
	private List<AdvanceTrialRankInfo> _rankInfos = new List<AdvanceTrialRankInfo>(); // 各 boss 最高进度的玩家
	private List<ItemInfo> _rewards = new List<ItemInfo>(); // 刚胜的试炼的奖励
	public ResAdvanceTrialInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _leftFightTimes);
		SerializeUtils.WriteInt(stream, _boughtTimes);
		// Each list goes out as a short count followed by its items. Because of the cast, a list
		// of 32768 or more entries would not round-trip.
		SerializeUtils.WriteShort(stream, (short)_passedIds.Count);
		foreach (int i__passedIds in _passedIds) {
			SerializeUtils.WriteInt(stream, i__passedIds);
		}
		SerializeUtils.WriteShort(stream, (short)_rankInfos.Count);
		foreach (AdvanceTrialRankInfo i__rankInfos in _rankInfos) {
			SerializeUtils.WriteBean(stream, i__rankInfos);
		}
		SerializeUtils.WriteShort(stream, (short)_rewards.Count);
		foreach (ItemInfo i__rewards in _rewards) {
			SerializeUtils.WriteBean(stream, i__rewards);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_leftFightTimes = SerializeUtils.ReadInt(stream);
		_boughtTimes = SerializeUtils.ReadInt(stream);
		// The count is read before the loop. A zero count leaves the list empty and moves straight
		// on to the next list.
		int _passedIds_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _passedIds_length; i++) {
			_passedIds.Add(SerializeUtils.ReadInt(stream));
		}
		int _rankInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rankInfos_length; i++) {
			_rankInfos.Add(SerializeUtils.ReadBean<AdvanceTrialRankInfo>(stream));
		}
		int _rewards_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewards_length; i++) {
			_rewards.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int LeftFightTimes {
		get { return _leftFightTimes; }
		set { _leftFightTimes = value; }
	}

	public int BoughtTimes {
		get { return _boughtTimes; }
		set { _boughtTimes = value; }
	}

	/// <summary>
	/// These lists have no setters. The getters return the live lists, so anything a caller adds to
	/// them changes what Serialize writes.
	/// </summary>
	public List<int> GetPassedIds() {
		return _passedIds;
	}

	public List<AdvanceTrialRankInfo> GetRankInfos() {
		return _rankInfos;
	}

	public List<ItemInfo> GetRewards() {
		return _rewards;
	}

	public override int GetId() {
		return 312101;
	}
}
