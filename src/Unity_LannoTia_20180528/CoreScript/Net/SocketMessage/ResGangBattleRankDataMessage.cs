/*
 * Sends a ranking list of GangBattleRankBean entries, a separate lucky-gang bean of the same type,
 * and the player's score and rank. The list goes first with its short count, then the single bean
 * and the two ints; Deserialize mirrors that order.
 */
using System.Collections.Generic;
using System.IO;

public class ResGangBattleRankDataMessage : Message {
	private List<GangBattleRankBean> _gangBattleRankBean = new List<GangBattleRankBean>();
	/// <summary>
	/// Unlike the list, this field has no default instance and stays null until it is set or
	/// deserialized.
	/// </summary>
	private GangBattleRankBean _luckyGang;
	private int _score;
	private int _rank;
	public ResGangBattleRankDataMessage() {
	}

	public override void Serialize(System.IO.Stream stream) {
		SerializeUtils.WriteShort(stream, (short)_gangBattleRankBean.Count);
		foreach (GangBattleRankBean i__gangBattleRankBean in _gangBattleRankBean) {
			SerializeUtils.WriteBean(stream, i__gangBattleRankBean);
		}
		SerializeUtils.WriteBean(stream, _luckyGang);
		SerializeUtils.WriteInt(stream, _score);
		SerializeUtils.WriteInt(stream, _rank);
	}

	public override void Deserialize(System.IO.Stream stream) {
		int _gangBattleRankBean_length = SerializeUtils.ReadShort(stream);
		for (int i = 0; i < _gangBattleRankBean_length; i++) {
			_gangBattleRankBean.Add(SerializeUtils.ReadBean<GangBattleRankBean>(stream));
		}
		// Read as a standalone bean after the list, not as part of it, even though it shares the
		// element type.
		_luckyGang = SerializeUtils.ReadBean<GangBattleRankBean>(stream);
		_score = SerializeUtils.ReadInt(stream);
		_rank = SerializeUtils.ReadInt(stream);
	}

	public List<GangBattleRankBean> GetGangBattleRankBean() {
		return _gangBattleRankBean;
	}
	public void SetGangBattleRankBean(List<GangBattleRankBean> gangBattleRankBean) {
		_gangBattleRankBean = gangBattleRankBean;
	}

	public GangBattleRankBean LuckyGang {
		get { return _luckyGang; }
		set { _luckyGang = value; }
	}

	public int Score {
		get { return _score; }
		set { _score = value; }
	}

	public int Rank {
		get { return _rank; }
		set { _rank = value; }
	}

	public override int GetId() {
		return 111105;
	}
}
