/*
 * Pairs a tag with a list of int levels and a list of ItemInfo rewards. They are serialized as the
 * string, then each list as a short count followed by its entries.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 排行奖励 </summary>
public class RankingReward : IMessageSerialize {
	private string _tag;
	private List<int> _level = new List<int>();
	private List<ItemInfo> _reward = new List<ItemInfo>();
	public RankingReward() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteString(stream, _tag);
		// Levels precede rewards, and Deserialize reads them in the same order, so the two methods
		// must change together.
		SerializeUtils.WriteShort(stream, (short)_level.Count);
		foreach (int i__level in _level) {
			SerializeUtils.WriteInt(stream, i__level);
		}
		SerializeUtils.WriteShort(stream, (short)_reward.Count);
		foreach (ItemInfo i__reward in _reward) {
			SerializeUtils.WriteBean(stream, i__reward);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_tag = SerializeUtils.ReadString(stream);
		int _level_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _level_length; i++) {
			_level.Add(SerializeUtils.ReadInt(stream));
		}
		int _reward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _reward_length; i++) {
			_reward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public string Tag {
		get { return _tag; }
		set { _tag = value; }
	}

	/// <summary>
	/// Returns the live list, so changes a caller makes to it appear in the next Serialize.
	/// </summary>
	public List<int> GetLevel() {
		return _level;
	}
	public void SetLevel(List<int> level) {
		_level = level;
	}

	public List<ItemInfo> GetReward() {
		return _reward;
	}
	public void SetReward(List<ItemInfo> reward) {
		_reward = reward;
	}
}
