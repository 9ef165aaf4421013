/*
 * Sends a win flag as an int followed by a short-counted list of reward ItemInfo beans.
 * Deserialize reads the same sequence and appends the rewards to the current list.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 打劫的战斗结算：胜负和抢到的奖励 </summary>
public class ResEscortRobFinishMessage : Message {
	private int _isWin;
	private List<ItemInfo> _reward = new List<ItemInfo>();
	public ResEscortRobFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _isWin);
		SerializeUtils.WriteShort(stream, (short)_reward.Count);
		foreach (ItemInfo i__reward in _reward) {
			SerializeUtils.WriteBean(stream, i__reward);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_isWin = SerializeUtils.ReadInt(stream);
		int _reward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _reward_length; i++) {
			_reward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	/// <summary>
	/// Kept as an int rather than a bool, so whatever value is read from the stream is passed
	/// through unchanged.
	/// </summary>
	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}

	public List<ItemInfo> GetReward() {
		return _reward;
	}
	public void SetReward(List<ItemInfo> reward) {
		_reward = reward;
	}

	public override int GetId() {
		return 259206;
	}
}
