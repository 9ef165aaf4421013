/*
 * Groups a stage's rewards: one fixed reward bean and two item lists, one for random rewards and
 * one for first-clear rewards. The wire order is the fixed bean, then the random count and items,
 * then the first-fight count and items. Deserialize follows that order exactly, so the two lists
 * cannot be swapped in just one of the methods.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 关卡奖励 </summary>
public class LevelRewardInfo : IMessageSerialize {
	/// <summary>
	/// Unlike the two lists, this field starts as null, so assign it before calling Serialize.
	/// </summary>
	private FixedRewardInfo _fixedRewardInfo;
	private List<ItemInfo> _randomRewardInfo = new List<ItemInfo>();
	private List<ItemInfo> _firstFightReward = new List<ItemInfo>();
	public LevelRewardInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _fixedRewardInfo);
		SerializeUtils.WriteShort(stream, (short)_randomRewardInfo.Count);
		foreach (ItemInfo i__randomRewardInfo in _randomRewardInfo) {
			SerializeUtils.WriteBean(stream, i__randomRewardInfo);
		}
		SerializeUtils.WriteShort(stream, (short)_firstFightReward.Count);
		foreach (ItemInfo i__firstFightReward in _firstFightReward) {
			SerializeUtils.WriteBean(stream, i__firstFightReward);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_fixedRewardInfo = SerializeUtils.ReadBean<FixedRewardInfo>(stream);
		int _randomRewardInfo_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _randomRewardInfo_length; i++) {
			_randomRewardInfo.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		// The second count is read only after every random item, so any change in ItemInfo's
		// layout shifts this read.
		int _firstFightReward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _firstFightReward_length; i++) {
			_firstFightReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public FixedRewardInfo FixedRewardInfo {
		get { return _fixedRewardInfo; }
		set { _fixedRewardInfo = value; }
	}

	public List<ItemInfo> GetRandomRewardInfo() {
		return _randomRewardInfo;
	}
	public void SetRandomRewardInfo(List<ItemInfo> randomRewardInfo) {
		_randomRewardInfo = randomRewardInfo;
	}

	public List<ItemInfo> GetFirstFightReward() {
		return _firstFightReward;
	}
	public void SetFirstFightReward(List<ItemInfo> firstFightReward) {
		_firstFightReward = firstFightReward;
	}
}
