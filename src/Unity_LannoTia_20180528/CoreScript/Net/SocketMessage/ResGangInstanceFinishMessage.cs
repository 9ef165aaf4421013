/*
 * Carries the finished instance's info bean followed by three ItemInfo lists. Serialize and
 * Deserialize share the private WriteItems and ReadItems helpers, so every list uses the same
 * layout (a short count, then the beans). The three lists are processed in the same fixed order on
 * both sides.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 帮派活动(副本)挑战的结算：挑战后的副本、资源奖励、物品奖励和击杀奖励 </summary>
public class ResGangInstanceFinishMessage : Message {
	private GangInstanceInfo _info;
	private List<ItemInfo> _resourceReward = new List<ItemInfo>();
	private List<ItemInfo> _rewardItems = new List<ItemInfo>();
	private List<ItemInfo> _killReward = new List<ItemInfo>();
	public ResGangInstanceFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteBean(stream, _info);
		WriteItems(stream, _resourceReward);
		WriteItems(stream, _rewardItems);
		WriteItems(stream, _killReward);
	}

	public override void Deserialize(System.IO.Stream stream) {
		_info = SerializeUtils.ReadBean<GangInstanceInfo>(stream);
		ReadItems(stream, _resourceReward);
		ReadItems(stream, _rewardItems);
		ReadItems(stream, _killReward);
	}

	private static void WriteItems(System.IO.Stream stream, List<ItemInfo> items) {
		SerializeUtils.WriteShort(stream, (short)items.Count);
		foreach (ItemInfo item in items) {
			SerializeUtils.WriteBean(stream, item);
		}
	}

	/// <summary>
	/// Fills the given list in place by appending, so the field lists are populated without being
	/// reassigned.
	/// </summary>
	private static void ReadItems(System.IO.Stream stream, List<ItemInfo> items) {
		int length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < length; i++) {
			items.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public GangInstanceInfo Info {
		get { return _info; }
		set { _info = value; }
	}

	/// <summary>
	/// Returns the live list; there is no setter, so callers change rewards only by editing it.
	/// </summary>
	public List<ItemInfo> GetResourceReward() {
		return _resourceReward;
	}

	public List<ItemInfo> GetRewardItems() {
		return _rewardItems;
	}

	public List<ItemInfo> GetKillReward() {
		return _killReward;
	}

	public override int GetId() {
		return 163202;
	}
}
