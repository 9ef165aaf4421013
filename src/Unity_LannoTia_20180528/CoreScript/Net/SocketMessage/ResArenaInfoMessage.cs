/*
 * Carries arena state under id 259201: rank, best rank and remaining challenge count as ints, then
 * short-counted lists of opponents and defend records. Serialize and Deserialize use this same
 * order, and the opponent list comes before the defend list on the wire. The ArenaOpponentInfo
 * bean in these lists is the same type that the challenge response carries for one opponent.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 竞技场信息 </summary>
public class ResArenaInfoMessage : Message {
	private int _rank;
	private int _bestRank;
	private int _leftTimes;
	private List<ArenaOpponentInfo> _opponents = new List<ArenaOpponentInfo>();
	private List<ArenaDefendInfo> _defendInfos = new List<ArenaDefendInfo>();
	public ResArenaInfoMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _rank);
		SerializeUtils.WriteInt(stream, _bestRank);
		SerializeUtils.WriteInt(stream, _leftTimes);
		// Opponents are written as a short count followed by each bean. The count must stay below
		// 32768 to survive the cast.
		SerializeUtils.WriteShort(stream, (short)_opponents.Count);
		foreach (ArenaOpponentInfo i__opponents in _opponents) {
			SerializeUtils.WriteBean(stream, i__opponents);
		}
		SerializeUtils.WriteShort(stream, (short)_defendInfos.Count);
		foreach (ArenaDefendInfo i__defendInfos in _defendInfos) {
			SerializeUtils.WriteBean(stream, i__defendInfos);
		}
	}

	public override void Deserialize(System.IO.Stream stream) {
		_rank = SerializeUtils.ReadInt(stream);
		_bestRank = SerializeUtils.ReadInt(stream);
		_leftTimes = SerializeUtils.ReadInt(stream);
		// The count is read first and the opponents are appended. A zero count moves straight on
		// to the defend list.
		int _opponents_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _opponents_length; i++) {
			_opponents.Add(SerializeUtils.ReadBean<ArenaOpponentInfo>(stream));
		}
		// The defend list is read only after every opponent bean has been consumed, because the
		// stream has no markers between the lists.
		int _defendInfos_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _defendInfos_length; i++) {
			_defendInfos.Add(SerializeUtils.ReadBean<ArenaDefendInfo>(stream));
		}
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}

	public int BestRank {
		get { return _bestRank; }
		set { _bestRank = value; }
	}

	public int LeftTimes {
		get { return _leftTimes; }
		set { _leftTimes = value; }
	}

	public List<ArenaOpponentInfo> GetOpponents() {
		return _opponents;
	}
	public void SetOpponents(List<ArenaOpponentInfo> opponents) {
		_opponents = opponents;
	}

	/// <summary>
	/// Returns the live list. Callers that change it also change what Serialize writes.
	/// </summary>
	public List<ArenaDefendInfo> GetDefendInfos() {
		return _defendInfos;
	}
	public void SetDefendInfos(List<ArenaDefendInfo> defendInfos) {
		_defendInfos = defendInfos;
	}

	public override int GetId() {
		return 259201;
	}
}
