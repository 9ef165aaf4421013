/*
 * Carries the unlimited-fight state: a length-prefixed list of base infos, two ints, then a
 * length-prefixed reward list, in the same order for Serialize and Deserialize.
 */
using System.IO;
using System.Collections.Generic;

public class ResUnlimitInfoMessage : Message {
	private List<UnlimitFightBaseInfo> _unlimitInfos = new List<UnlimitFightBaseInfo>();
	private int _luckyLeftClearTime; // 到幸运值清零(每日重置)的秒数
	private int _mopType; // 回复的请求: 0 战斗, 1 扫荡, 2 快速扫荡, -1 非请求(登录, 每日重置)
	private List<ItemInfo> _rewards = new List<ItemInfo>(); // 刚结束的战斗或扫荡的奖励
	public ResUnlimitInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_unlimitInfos.Count);
		foreach (UnlimitFightBaseInfo i__unlimitInfos in _unlimitInfos) {
			SerializeUtils.WriteBean(stream, i__unlimitInfos);
		}
		SerializeUtils.WriteInt(stream, _luckyLeftClearTime);
		// Whatever the reply kind, including -1, the reward list that follows is still read by its
		// count, so an empty list must go out as a zero count.
		SerializeUtils.WriteInt(stream, _mopType);
		SerializeUtils.WriteShort(stream, (short)_rewards.Count);
		foreach (ItemInfo i__rewards in _rewards) {
			SerializeUtils.WriteBean(stream, i__rewards);
		}
	}

	/// <summary>
	/// Appends to both lists, so it expects a fresh instance.
	/// </summary>
	public override void Deserialize(System.IO.Stream stream) {
		int _unlimitInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _unlimitInfos_length; i++) {
			_unlimitInfos.Add(SerializeUtils.ReadBean<UnlimitFightBaseInfo>(stream));
		}
		_luckyLeftClearTime = SerializeUtils.ReadInt(stream);
		_mopType = SerializeUtils.ReadInt(stream);
		int _rewards_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewards_length; i++) {
			_rewards.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	/// <summary>
	/// The lists have no setters; they are filled by Deserialize or by editing the live lists
	/// returned here.
	/// </summary>
	public List<UnlimitFightBaseInfo> GetUnlimitInfos() {
		return _unlimitInfos;
	}

	public int LuckyLeftClearTime {
		get { return _luckyLeftClearTime; }
		set { _luckyLeftClearTime = value; }
	}

	public int MopType {
		get { return _mopType; }
		set { _mopType = value; }
	}

	public List<ItemInfo> GetRewards() {
		return _rewards;
	}

	public override int GetId() {
		return 314101;
	}
}
