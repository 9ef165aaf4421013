/*
 * Carries the peak arena ranking as one length-prefixed list of fighter beans, kept in the order
 * received with no sorting here.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 巅峰竞技场排行: 按积分从高到低 </summary>
public class ResTopArenaRankMessage : Message {
	private List<TopArenaFightersInfo> _rankList = new List<TopArenaFightersInfo>();
	public ResTopArenaRankMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_rankList.Count);
		foreach (TopArenaFightersInfo i__rankList in _rankList) {
			SerializeUtils.WriteBean(stream, i__rankList);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _rankList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rankList_length; i++) {
			_rankList.Add(SerializeUtils.ReadBean<TopArenaFightersInfo>(stream));
		}
	}

	/// <summary>
	/// There is no setter, so the list is filled only by Deserialize or by editing the returned
	/// list.
	/// </summary>
	public List<TopArenaFightersInfo> GetRankList() {
		return _rankList;
	}

	public override int GetId() {
		return 264203;
	}
}
