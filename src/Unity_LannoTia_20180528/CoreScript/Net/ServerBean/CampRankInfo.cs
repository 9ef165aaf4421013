/*
 * Carries a single rank int; Serialize and Deserialize each handle only that one field. It is the
 * rank-list entry inside CampInfo.
 */
using System.IO;

/// <summary> 活动排行 </summary>
public class CampRankInfo : IMessageSerialize {
	private int _rank;
	public CampRankInfo() {
	}

	public void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteInt(stream, _rank);
	}

	public void Deserialize(System.IO.Stream stream) {
		_rank = SerializeUtils.ReadInt(stream);
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}
}
