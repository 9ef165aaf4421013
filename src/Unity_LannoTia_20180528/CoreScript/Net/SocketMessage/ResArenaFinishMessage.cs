/*
 * Carries the outcome of an arena fight under id 259203: a win flag, the new rank and the
 * best-rank increase as ints, followed by two short-counted ItemInfo lists for fixed and rank
 * rewards. Serialize and Deserialize use this exact order, and each list carries its own count, so
 * either list can be empty on its own. The rank-reward list is always written after the fixed one
 * and must be read after it as well.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 竞技场战斗结算：新排名、历史最高排名的提升和奖励 </summary>
public class ResArenaFinishMessage : Message {
	/// <summary>
	/// Stored as an int rather than a bool, because it goes on the wire through WriteInt and
	/// ReadInt.
	/// </summary>
	private int _isWin;
	private int _newRank;
	private int _bestRankIncrease;
	private List<ItemInfo> _fixedReward = new List<ItemInfo>();
	private List<ItemInfo> _rankReward = new List<ItemInfo>();
	public ResArenaFinishMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _isWin);
		SerializeUtils.WriteInt(stream, _newRank);
		SerializeUtils.WriteInt(stream, _bestRankIncrease);
		// Each reward list is a short count followed by its beans. A list needs fewer than 32768
		// entries for the cast count to read back correctly.
		SerializeUtils.WriteShort(stream, (short)_fixedReward.Count);
		foreach (ItemInfo i__fixedReward in _fixedReward) {
			SerializeUtils.WriteBean(stream, i__fixedReward);
		}
		SerializeUtils.WriteShort(stream, (short)_rankReward.Count);
		foreach (ItemInfo i__rankReward in _rankReward) {
			SerializeUtils.WriteBean(stream, i__rankReward);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_isWin = SerializeUtils.ReadInt(stream);
		_newRank = SerializeUtils.ReadInt(stream);
		_bestRankIncrease = SerializeUtils.ReadInt(stream);
		// If the fixed-reward count is zero, the loop is skipped and the next short read is the
		// rank-reward count.
		int _fixedReward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _fixedReward_length; i++) {
			_fixedReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
		int _rankReward_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rankReward_length; i++) {
			_rankReward.Add(SerializeUtils.ReadBean<ItemInfo>(stream));
		}
	}

	public int IsWin {
		get { return _isWin; }
		set { _isWin = value; }
	}

	public int NewRank {
		get { return _newRank; }
		set { _newRank = value; }
	}

	public int BestRankIncrease {
		get { return _bestRankIncrease; }
		set { _bestRankIncrease = value; }
	}

	public List<ItemInfo> GetFixedReward() {
		return _fixedReward;
	}
	public void SetFixedReward(List<ItemInfo> fixedReward) {
		_fixedReward = fixedReward;
	}

	public List<ItemInfo> GetRankReward() {
		return _rankReward;
	}
	/// <summary>
	/// Swaps in the caller's list reference. Later changes the caller makes to that list show up in
	/// Serialize.
	/// </summary>
	public void SetRankReward(List<ItemInfo> rankReward) {
		_rankReward = rankReward;
	}

	public override int GetId() {
		return 259203;
	}
}
