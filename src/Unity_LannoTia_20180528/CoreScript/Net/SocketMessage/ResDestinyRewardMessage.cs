/*
 * Carries a sweep flag and a short-counted ItemInfo reward list under id 311102. The flag int is
 * written first, then the count and each bean.
 */
using System.IO;
using System.Collections.Generic;

public class ResDestinyRewardMessage : Message {
	/// <summary>
	/// Stored as an int rather than a bool, because it goes on the wire through WriteInt and
	/// ReadInt.
	/// </summary>
	private int _isMop;
	private List<ItemInfo> _rewards = new List<ItemInfo>();
	public ResDestinyRewardMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _isMop);
		SerializeUtils.WriteShort(stream, (short)_rewards.Count);
		foreach (ItemInfo i__rewards in _rewards) {
			SerializeUtils.WriteBean(stream, i__rewards);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_isMop = SerializeUtils.ReadInt(stream);
		// The count is read once, and that many ItemInfo beans are appended to the existing
		// rewards list.
		int _rewards_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewards_length; i++) {
			_rewards.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int IsMop {
		get { return _isMop; }
		set { _isMop = value; }
	}

	public List<ItemInfo> GetRewards() {
		return _rewards;
	}

	public override int GetId() {
		return 311102;
	}
}
