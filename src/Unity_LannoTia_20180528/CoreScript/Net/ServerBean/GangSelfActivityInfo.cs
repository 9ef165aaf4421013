/*
 * Tracks the player's own daily gang worship state: the ids already worshipped today and the count
 * of received worships not yet claimed. The id list goes first as a short count followed by each
 * long, then the counter, and Deserialize reads them in that order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 自己在帮派中的今日活动 </summary>
public class GangSelfActivityInfo : IMessageSerialize {
	private List<long> _worshipPlayers = new List<long>(); // 今天膜拜过的成员
	private int _beWorshipedTimes; // 被膜拜而未领取奖励的次数
	public GangSelfActivityInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_worshipPlayers.Count);
		foreach (long i__worshipPlayers in _worshipPlayers) {
			SerializeUtils.WriteLong(stream, i__worshipPlayers);
		}
		SerializeUtils.WriteInt(stream, _beWorshipedTimes);
	}

	public void Deserialize(System.IO.Stream stream) {
		// Entries are appended to the existing list, so decode into a new instance.
		int _worshipPlayers_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _worshipPlayers_length; i++) {
			_worshipPlayers.Add(SerializeUtils.ReadLong(stream));
		}
		_beWorshipedTimes = SerializeUtils.ReadInt(stream);
	}

	public List<long> GetWorshipPlayers() {
		return _worshipPlayers;
	}
	public void SetWorshipPlayers(List<long> worshipPlayers) {
		_worshipPlayers = worshipPlayers;
	}

	public int BeWorshipedTimes {
		get { return _beWorshipedTimes; }
		set { _beWorshipedTimes = value; }
	}
}
