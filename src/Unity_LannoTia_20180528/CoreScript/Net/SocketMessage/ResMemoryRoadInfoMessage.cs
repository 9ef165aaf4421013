/*
 * Carries the next stage id and a remaining-times int, then a short-counted list of ItemInfo
 * rewards. The rewards list has only a getter, so code that builds this message adds to the list
 * that getter returns.
 */
using System.IO;
using System.Collections.Generic;

public class ResMemoryRoadInfoMessage : Message {
	private int _curStageId; // 下一个要挑战的关 id
	private int _leftTimes;
	private List<ItemInfo> _rewards = new List<ItemInfo>(); // 刚胜的关的奖励
	public ResMemoryRoadInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _curStageId);
		SerializeUtils.WriteInt(stream, _leftTimes);
		SerializeUtils.WriteShort(stream, (short)_rewards.Count);
		foreach (ItemInfo i__rewards in _rewards) {
			SerializeUtils.WriteBean(stream, i__rewards);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_curStageId = SerializeUtils.ReadInt(stream);
		_leftTimes = SerializeUtils.ReadInt(stream);
		// An empty rewards list is written as a zero count and reads back as empty.
		int _rewards_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rewards_length; i++) {
			_rewards.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int CurStageId {
		get { return _curStageId; }
		set { _curStageId = value; }
	}

	public int LeftTimes {
		get { return _leftTimes; }
		set { _leftTimes = value; }
	}

	public List<ItemInfo> GetRewards() {
		return _rewards;
	}

	public override int GetId() {
		return 313101;
	}
}
