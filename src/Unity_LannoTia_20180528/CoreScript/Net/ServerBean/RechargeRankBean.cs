/*
 * Carries a recharge or spend ranking snapshot: three ints for type, own rank and money figure,
 * then a short-counted list of name strings. Serialize and Deserialize share this fixed order.
 */
using System.Collections.Generic;
using System.IO;

/// <summary> 充值/消费排行 </summary>
public class RechargeRankBean : IMessageSerialize {
	private int _type;
	private int _myRank;
	private int _improveMoney;
	private List<string> _rankNameList = new List<string>();
	public RechargeRankBean() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _type);
		SerializeUtils.WriteInt(stream, _myRank);
		SerializeUtils.WriteInt(stream, _improveMoney);
		// Names are written in list order, so the reader rebuilds them in the same order. For
		// example, ["a","b"] becomes count 2, then "a", then "b".
		SerializeUtils.WriteShort(stream, (short)_rankNameList.Count);
		foreach (string i__rankNameList in _rankNameList) {
			SerializeUtils.WriteString(stream, i__rankNameList);
		}
	}

	public void Deserialize(System.IO.Stream stream) {
		_type = SerializeUtils.ReadInt(stream);
		_myRank = SerializeUtils.ReadInt(stream);
		_improveMoney = SerializeUtils.ReadInt(stream);
		// Appends to the existing list, so a reused instance would keep names from an earlier
		// read.
		int _rankNameList_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _rankNameList_length; i++) {
			_rankNameList.Add(SerializeUtils.ReadString(stream));
		}
	}

	public int Type {
		get { return _type; }
		set { _type = value; }
	}

	public int MyRank {
		get { return _myRank; }
		set { _myRank = value; }
	}

	public int ImproveMoney {
		get { return _improveMoney; }
		set { _improveMoney = value; }
	}

	public List<string> GetRankNameList() {
		return _rankNameList;
	}
	public void SetRankNameList(List<string> rankNameList) {
		_rankNameList = rankNameList;
	}
}
